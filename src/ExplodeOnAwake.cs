/*
 * Bursts into pieces as soon as it starts. Each physics gib spawns at a random point within
 * explosionRadius and is pushed outward by an explosion force. Each static gib spawns at this
 * object's position and rotation.
 */
using UnityEngine;

public class ExplodeOnAwake : MonoBehaviour {
	
	public string[] collideTags;
	public GameObject[] physicsGibs;
	public GameObject[] staticGibs;
	
	public float explosionForce = 100;
	public float explosionRadius = 1;

	// Use this for initialization
	void Start () {
				
		foreach(GameObject gib in physicsGibs){
			GameObject spawnedGib = Instantiate(gib, transform.position + Random.insideUnitSphere * explosionRadius, Quaternion.identity) as GameObject;
			// Each physics gib prefab needs a Rigidbody.
			spawnedGib.GetComponent<Rigidbody>().AddExplosionForce(explosionForce, transform.position, explosionRadius);
		}
		
		foreach(GameObject gib in staticGibs){
			Instantiate(gib, transform.position, transform.rotation);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
