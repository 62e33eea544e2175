/*
 * Start caches the killer's player name, PhotonView and view ID from networkPlayer.
 * IncrementKillerKills then sends them as the buffered "IncrementKills" RPC to all clients, so
 * players who join later also receive it.
 */
using UnityEngine;

public class StickKillIncrementor : MonoBehaviour {
	
	public GameObject networkPlayer;
	public GameObject myPlayer;
	public string killerID;
	public int killerViewID;
	public PhotonView playerPhotonView;
	public bool listeningForKills = true;
	
	//this function runs when the player kills someone
	
	public void IncrementKillerKills () {
		playerPhotonView.RPC ("IncrementKills", PhotonTargets.AllBuffered, killerID ,killerViewID);
	}
	
	void Start () {
		killerID = networkPlayer.GetComponent<NetworkCharacter> ().playerName;
		playerPhotonView = networkPlayer.GetComponent<PhotonView> ();
		killerViewID = playerPhotonView.viewID;
	}
	
	void Update () {
	}
}
