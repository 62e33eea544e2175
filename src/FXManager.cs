/*
 * Holds effect and sound prefabs and spawns them at a given position through two RPC methods. The
 * bike explosion picks its variant by isTwentyNiner and skips a null prefab. The pickup sound is
 * chosen by exact string match, and an unmatched string spawns nothing. BotCharacter also reads
 * the explosion prefabs directly.
 */
using UnityEngine;

public class FXManager : MonoBehaviour {
	
	public GameObject explodingBikeFXPrefab;
	public GameObject explodingBikeFXPrefabTN;
	
	public GameObject BigGloveSound;
	public GameObject BottleSound;
	public GameObject RocketSound;

	[RPC]
	void ExplodingPlayerFX(Vector3 startPosition, bool isTwentyNiner) {
		if(isTwentyNiner){
			if(explodingBikeFXPrefabTN != null){
				Instantiate(explodingBikeFXPrefabTN, startPosition, Quaternion.identity);
			}
		}
		else{
			if(explodingBikeFXPrefab != null){
				Instantiate(explodingBikeFXPrefab, startPosition, Quaternion.identity);
			}
		}
	}
	
	[RPC]
	void PickupFX(Vector3 startPosition, string typeOfPickup) {
		
		// The names are compared case-sensitively, so "bottle" matches nothing.
		if(typeOfPickup == "BigGlove"){
			Instantiate(BigGloveSound, startPosition, Quaternion.identity);
		}
		if(typeOfPickup == "Bottle"){
			Instantiate(BottleSound, startPosition, Quaternion.identity);
		}
		if(typeOfPickup == "Rocket"){
			Instantiate(RocketSound, startPosition, Quaternion.identity);
		}
	}
	
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
