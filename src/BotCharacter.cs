/*
 * Sets up a bot's name, scene lookups and idle animation at start, and ends the bot's life through
 * debikePlayer, which BotController calls when the bot is hit or leaves the arena. Start must run
 * first, because debikePlayer uses the NetworkLevel that Start finds. debikePlayer credits a kill
 * when the hitter is tagged Player and spawns the explosion effect. It then destroys the bot and
 * asks NetworkLevel to spawn a replacement.
 */
using UnityEngine;
using System;

public class BotCharacter : MonoBehaviour
{
	public GameObject player;
	public float overallSpeed;
	
	string killerID;
	bool isSinglePlayer;
	public string playerName;
	FXManager fxManager;
	NetworkLevel networkLevel;
	bool listeningForCollisions;
	bool isDebiked;
	
	public bool isTwentyNiner;
	
	private Animator anim;

	// Use this for initialization
	void Start () {

		isSinglePlayer = GameManager.Instance.getSinglePlayer();
		
				
		// A logged-in session takes its name from GameManager; any other session gets the id that
		// GetUniqueName keeps in PlayerPrefs.
		if(GameManager.Instance.isPlayerLoggedIn){
			playerName = GameManager.Instance.getPRITEVIOUsername();
		}
		else{
			playerName = GetUniqueName();
		}
		
		
		fxManager = FindObjectOfType<FXManager>();
		networkLevel = FindObjectOfType<NetworkLevel>();
		
		anim = player.GetComponent<Animator>();
		anim.SetFloat("Speed", 0.0f);
		
		if(fxManager == null){
			Debug.Log("Couldn't find FXManager!");
		}
		
	}
	
	/// <summary>
	/// The id joins three hex parts, each after a dash: whole seconds since the epoch below,
	/// Time.time in microseconds, and a random value below 1e9. For example, Time.time 1.5 gives
	/// 1500000, which is "16E360".
	/// </summary>
	string GetUniqueName() {
	
	 	string key = "ID";
	     
	        // create a 'semi' unique id
	        var rnd = new System.Random();
	        var epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
	        double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;
	        string id = "-" + string.Format("{0:X}", System.Convert.ToInt32(timestamp))
	        + "-" + string.Format("{0:X}", System.Convert.ToInt64(Time.time * 1000000))
	        + "-" + string.Format("{0:X}", rnd.Next(1000000000));
	        
	        // The id is stored only the first time. Later calls return the stored id and discard
	        // the fresh one, so the name stays the same across runs.
	        if (!PlayerPrefs.HasKey(key))
		 	{
				//store id
				PlayerPrefs.SetString(key, id);
				PlayerPrefs.Save();
	        }
	        else{
		        id = PlayerPrefs.GetString(key);
	        }
	 
	     return id;
	 
	}
	
	public void ListenForCollisions(){
		listeningForCollisions = true;
	}
	
	public void debikePlayer(GameObject rootThatHitUs){
		
		// The destroy waits for the end of the frame; calls until then are ignored.
		if(isDebiked){
			return;
		}
		isDebiked = true;
					
		// Kill credit and the effect need the FXManager found in Start, but destruction and
		// respawn happen either way.
		if(fxManager != null){
	
			Vector3 offsetToCenter = new Vector3(0.0f, 2.0f, 0.0f);
			// The explosion is centred 2 units above the player's position.
			Vector3 explosionPosition = player.transform.position + offsetToCenter;
			Vector3 offsetSpawnUp = new Vector3(0.0f,15.0f,0.0f);
			Vector3 spawnPosition = player.transform.position + offsetSpawnUp;
			
			if(rootThatHitUs.tag == "Player"){
				GameManager.Instance.incrementKills();
				GameManager.Instance.savePlayerPrefs();
			}
			
			// isTwentyNiner picks the prefab variant, and a null prefab spawns nothing.
			FXManager fxMan = networkLevel.GetComponent<FXManager>();
			if(isTwentyNiner){
				if(fxMan.explodingBikeFXPrefabTN != null){
					Instantiate(fxMan.explodingBikeFXPrefabTN, explosionPosition, Quaternion.identity);
				}
				
			}
			else{
				if(fxMan.explodingBikeFXPrefab != null){
					Instantiate(fxMan.explodingBikeFXPrefab, explosionPosition, Quaternion.identity);
				}
			}
		
			
		}
		
		// Destroy takes effect at the end of the frame, so SpawnBot still runs. The guard above
		// means each bot asks for exactly one replacement.
		Destroy(gameObject);
		networkLevel.SpawnBot();
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
