using UnityEngine;
using System.Collections.Generic;

public class StickCollision : MonoBehaviour {
	
	public GameObject stickHolder;
	private static Dictionary<string,int> bt;
	void OnCollisionEnter(Collision collision) { 
        // A collider with no attached rigidbody, such as level geometry, is named by itself.
        Rigidbody otherBody = collision.collider.attachedRigidbody;
        Debug.Log(stickHolder +"hit the other player" + (otherBody != null ? otherBody.name : collision.collider.name));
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
