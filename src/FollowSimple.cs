using UnityEngine;

/// <summary>
/// Copies the target position plus a fixed offset each frame without rotating; does nothing once
/// the target is gone.
/// </summary>
public class FollowSimple : MonoBehaviour {

	public GameObject target;
	public Vector3 offsetFromTarget;
	
	// Use this for initialization
	void Start () {
	
	
	}
	
	// Update is called once per frame
	void Update () {
		
		if(target!=null){
			transform.position = target.transform.position+offsetFromTarget;
		}
	
	
	}
}
