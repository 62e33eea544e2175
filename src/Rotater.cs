using UnityEngine;

public class Rotater : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Spins at a fixed 15, 30 and 45 degrees per second about x, y and z, whatever the frame
		// rate.
		transform.Rotate (new Vector3 (15, 30, 45) * Time.deltaTime);
	}
}
