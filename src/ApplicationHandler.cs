using UnityEngine;
using UnityEngine.SceneManagement;

public class ApplicationHandler : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Android's back button also reports as Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            loadSelectModeScene();
        }
	}

    public void loadSelectModeScene()
    {
        SceneManager.LoadScene("selectmode");
    }

    public void quitGame()
    {
        // Has no effect inside the editor.
        Application.Quit();
    }
}
