using UnityEngine;

public class TurnManager : MonoBehaviour {

    public int currentNumber;
    NetworkManager networkManager;

	// Use this for initialization
	void Start () {
        // Takes the first NetworkManager in the scene, or null if none.
        networkManager = FindObjectOfType<NetworkManager>();

    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
