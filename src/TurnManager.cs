using UnityEngine;

public class TurnManager : MonoBehaviour {

    public int currentNumber;
    NetworkManager diceNetwork;

	// Use this for initialization
	void Start () {
        // Takes the first NetworkManager in the scene, or null if none.
        diceNetwork = FindObjectOfType<NetworkManager>();

    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
