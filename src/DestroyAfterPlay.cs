using UnityEngine;

/// <summary>
/// Removes a one-shot sound object once its clip has stopped.
/// </summary>
public class DestroyAfterPlay : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if(!audio.isPlaying){
			Destroy(gameObject);
		}
	
	}
}
