using UnityEngine;

public class SelfDestruct : MonoBehaviour {
	
	public float selfDestructTime = 1.0f;
	
	void Update () {
		//subtract amount of time that has elasped since last Update() call (approx. 1 frame), and cause the
		//object to be destroyed when countdown reaches 0
		selfDestructTime -= Time.deltaTime;
		
		// A PhotonView with instantiationId 0 was not network-instantiated, so the object is only
		// destroyed locally.
		if(selfDestructTime <= 0)
		{
			//is there a PhotonView attached?
			PhotonView photonView = GetComponent<PhotonView>();
			
			//there might not be PhotonView attached (e.g explosion effects); if yes, check if it was instantiated
			if(photonView != null && photonView.instantiationId != 0) 
				
				//ok, this networked object was instantiated, so it's shared. i.e call Photon Destroy:
				PhotonNetwork.Destroy(gameObject);
				
			else
				//this object was instantiated locally only, so simply destroy it locally
				Destroy(gameObject);
		}
	}
}
