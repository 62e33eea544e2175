using UnityEngine;

public class StickCollider : MonoBehaviour {
	public GameObject stickCollider;
	public GameObject stickGeo;
	public Vector3 offsetFromTarget;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// The extra 11 degrees of yaw is a fixed offset for the collider relative to the stick
		// model.
		if (stickGeo != null) {//the geo will not exist on other players machines since it instantiates on
						   //them when they spawn in.  This will keep it from breaking
			stickCollider.transform.position = stickGeo.transform.position; 
			stickCollider.transform.rotation = transform.rotation;
			Vector3 rotation = new Vector3(transform.eulerAngles.x,transform.eulerAngles.y +11,transform.eulerAngles.z);
			stickCollider.transform.eulerAngles = rotation;		    
	    }
	}
}
