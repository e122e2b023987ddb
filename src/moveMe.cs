using UnityEngine;

public class moveMe : MonoBehaviour {

    public Rigidbody rb;
	// Use this for initialization
	void Start () {
        rb = GetComponent<Rigidbody>();
    }
	
	// Update is called once per frame
	void Update () {
        // Adds a backward push along local forward every frame.
        rb.AddForce(-transform.forward * 20);
	}
}
