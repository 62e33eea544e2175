using UnityEngine;
using System;

	/// <summary>
	/// One per player; the owner drives the bike locally, other clients only mirror its synced
	/// state.
	/// </summary>
	public class NetworkCharacter : Photon.MonoBehaviour {

		public GameObject player;

		public string playerName;
		# region killing
		public PhotonView killerOfMePhotonView;
		public string killerOfMeName;
		private string killerID;
		
		# endregion killing	
		
		public bool isTwentyNiner;

		private bool isSinglePlayer;

		private FXManager fxManager;
		private NetworkLevel networkLevel;

		private bool listeningForCollisions;
		private bool isDebiked;

		private Animator anim;
		private Vector3 correctPlayerPos;
		private Quaternion correctPlayerRot;
		
		// for speed lerping
		private float playerSpeed;

		void Start () {

			isSinglePlayer = GameManager.Instance.getSinglePlayer();

			if(GameManager.Instance.isPlayerLoggedIn){
				playerName = GameManager.Instance.getPRITEVIOUsername();
			}else{
				playerName = GetUniqueName();
			}

			// manager scripts
			fxManager = FindObjectOfType<FXManager>();
			networkLevel = FindObjectOfType<NetworkLevel>();

			anim = player.GetComponent<Animator>();
			anim.SetFloat("Speed", 0.0f);

			if(fxManager == null){
				Debug.Log("Couldn't find FXManager!");
			}

			// Remote copies get no controller or camera, so only the owner's input and view drive
			// this bike.
			if(isSinglePlayer == false){
				// if multiplayer
				if(photonView.isMine == true){
					// show the bike and controller and camera if it's mine
					ActivatePlayerControls();
				}else{
					// hide the controller and camera

					player.GetComponent<CharacterController>().enabled = false;
					player.GetComponent<PlayerRelativeControllerCSharp>().enabled = false;

					GameObject cameraPivot = player.transform.Find("CameraPivot").gameObject;
					GameObject cameraOffset = cameraPivot.transform.Find("CameraOffset").gameObject;
					GameObject camera = cameraOffset.transform.Find("Camera").gameObject;
					camera.SetActive(false);

					return;
				}
			}else{
				// if single player we want to use the controls anyway
				ActivatePlayerControls();
			}

		}

		public void RegisterPickup(Collider other){

			// only the photonview owner registers the pickup
			if(photonView.isMine == true || isSinglePlayer == true){
				if(other.tag == "PickupRocket"){
					other.GetComponent<PickupObject>().CollectMe();
					player.GetComponent<PlayerRelativeControllerCSharp>().PowerUpTurbo();
				}

				if(other.tag == "PickupBottle"){
					other.GetComponent<PickupObject>().CollectMe();
					player.GetComponent<PlayerRelativeControllerCSharp>().PowerUpInvincible();
				}

				if(other.tag == "PickupSpring"){
					other.GetComponent<PickupObject>().CollectMe();
					player.GetComponent<PlayerRelativeControllerCSharp>().PowerUpBigJump ();
				}
			}
		}

		void ActivatePlayerControls(){


			transform.Find("LeftJoystick").gameObject.SetActive(true);
			transform.Find("RightJoystick").gameObject.SetActive(true);

			player.GetComponent<CharacterController>().enabled = true;
			player.GetComponent<PlayerRelativeControllerCSharp>().enabled = true;

			GameObject cameraPivot = player.transform.Find("CameraPivot").gameObject;
			GameObject cameraOffset = cameraPivot.transform.Find("CameraOffset").gameObject;
			GameObject camera = cameraOffset.transform.Find("Camera").gameObject;
			camera.SetActive(true);

			Debug.Log("activated player controls");
		}

		private string GetUniqueName(){
			
			string key = "ID";

			System.Random random = new System.Random();
			DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
			double timestamp = (System.DateTime.UtcNow - epochStart).TotalSeconds;

			// Three hex parts: seconds since the start time, Time.time in microseconds (2.5 s
			// gives 2625A0), and a random number below 1000000000.
			string newname = "-" + String.Format ("{0:X}", Convert.ToInt32(timestamp)) + "-" + String.Format ("{0:X}", Convert.ToInt64(Time.time*1000000)) + "-" + String.Format ("{0:X}", random.Next(1000000000));

			// if prefs has key, return the value, else store the new one

			if(PlayerPrefs.HasKey(key)){
				newname = PlayerPrefs.GetString(key);
			}else{
				PlayerPrefs.SetString(key, newname);
				PlayerPrefs.Save();
			}

			return newname;

		}


		# region killing
		[RPC] public void setKillerID( string killerIDtoSet ){
			killerID = killerIDtoSet;
		}

		[RPC] public void IncrementKills( string stringKillerID, int killerViewID ){

			// Every copy of this view gets the RPC, so the owner check together with the view ID
			// match means only the killer's own client counts the kill.
			if(photonView.isMine == true && photonView.viewID == killerViewID ){
				GameManager.Instance.incrementKills();
				GameManager.Instance.savePlayerPrefs();
			}else{
				
			}
		}

		#endregion killing

		public void ListenForCollisions(){
			// so when the NetworkCharacter GameObject is started it isn't toggled to listening for collisions
			// it's only when the net character is spawned that this is toggled
			listeningForCollisions = true;
		}

		public void debikePlayer(GameObject stickThatHitUs){

			// The destroy waits for the end of the frame; calls until then are ignored.
			if(isDebiked){
				return;
			}
			isDebiked = true;

			if(fxManager != null){

				// Only the owner handles its own crash, so the death is counted and the level exit
				// started on one client.
				if(photonView.isMine == true || isSinglePlayer == true){
					
					gameObject.GetComponent<DisplayPlayerName>().isAlive = false;

					// add a point to the killer
					stickThatHitUs.GetComponent<StickKillIncrementor>().IncrementKillerKills();

					// show standbycamera high above the player, looking down at it
					Vector3 standbyCameraAim = new Vector3(0f,2f,0f);
					Vector3 aimPosition = player.transform.position + standbyCameraAim;
					Vector3 soarAmount = new Vector3(0f,15f,0f);
					// The standby camera sits 15 units above the bike and looks at a point 2 units
					// above it.
					Vector3 newStandbyCameraPos = player.transform.position + soarAmount; // way up high
					networkLevel.standbyCamera.transform.position = newStandbyCameraPos;
					networkLevel.standbyCamera.transform.LookAt(aimPosition);

					networkLevel.standbyCamera.SetActive(true);

					// add the loss
					GameManager.Instance.incrementDeaths();
					GameManager.Instance.savePlayerPrefs();

					if(isSinglePlayer == true){

						FXManager levelFxManager = networkLevel.GetComponent<FXManager>();

						if(isTwentyNiner == true){
							if(levelFxManager.explodingBikeFXPrefabTN != null){
								Instantiate(levelFxManager.explodingBikeFXPrefabTN, aimPosition, Quaternion.identity);
							}else{
								// no prefab
							}
						}else{
							if(levelFxManager.explodingBikeFXPrefab != null){
								Instantiate(levelFxManager.explodingBikeFXPrefab, aimPosition, Quaternion.identity);
							}else{
								// no prefab
							}
						}
					}else{
						// Unbuffered, so players who join later do not replay an old explosion.
						fxManager.GetComponent<PhotonView>().RPC("ExplodingPlayerFX", PhotonTargets.All, aimPosition, isTwentyNiner);
					}

					// start delayed timer to exit, exit transition
					networkLevel.startExitTimer();

					if(isSinglePlayer == true){
						GameObject.Destroy(this.gameObject);
					}else{
						// A networked object has to go through PhotonNetwork.Destroy so every
						// client removes its copy.
						PhotonNetwork.Destroy(this.gameObject);
					}

				}

			}else{
				// no FXManager
			}
		}


		# region synchronising crap
		void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info){

			// In single player nothing is streamed.
			if(isSinglePlayer == false){

				try{
					if (stream.isWriting)
					{
						// PhotonStream.isWriting Happens for the client which owns
						// the instantiated prefab.

						if(anim != null){
							stream.SendNext( player.transform.position);
							stream.SendNext( player.transform.rotation);
							stream.SendNext( anim.GetFloat("Speed") );
						}

						

					}else{
						if(anim != null){
							// has to be in the same order as the data was sent
							correctPlayerPos = (Vector3)stream.ReceiveNext();
							correctPlayerRot = (Quaternion)stream.ReceiveNext();
							playerSpeed = (float)stream.ReceiveNext();
						}

						
					}
				}catch(UnityException){
				}


			}
		}

		

		/// <summary>
		/// Remote copies ease toward the last received position, rotation and speed.
		/// </summary>
		void Update () {

			if(isSinglePlayer == false){

			// singleplayer doesn't get through this part, only multplayer
			if( !photonView.isMine )
			{
				// Each frame the remote copy moves a tenth of the remaining gap, so a copy 10
				// units behind is 9 behind after one frame and about 3.5 behind after ten.
				player.transform.position = Vector3.Lerp(player.transform.position, correctPlayerPos, 0.1f);
				player.transform.rotation = Quaternion.Lerp(player.transform.rotation, correctPlayerRot, 0.1f);

				anim.SetFloat("Speed", playerSpeed);
			}
		}}

		#endregion
	}
