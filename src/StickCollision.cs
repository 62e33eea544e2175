using UnityEngine;
using System.Collections.Generic;

public class StickCollision : MonoBehaviour {
	
	public GameObject stickHolder;
	private static Dictionary<string,int> bt;
	void OnCollisionEnter(Collision collision) { 
        // This throws if the other collider has no attached rigidbody.
        Debug.Log(stickHolder +"hit the other player" + collision.collider.attachedRigidbody.name);
        switch (collision.collider.tag) {
            case "Head":
                break;
            case "Chest":
                break;
        }
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
