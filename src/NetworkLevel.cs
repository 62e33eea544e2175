/*
 * Runs one level: it reads settings from GameManager, then either starts a local game with bots or
 * creates or joins a Photon room, and places the player's rider at a free spawn point. Player and
 * bot placement both use GetSpawnPoint and move the prefab's Player child onto the spawn's Cube
 * child. In Update, pickups run on a ten-second cycle. In single player they are spawned locally
 * through PickupSpawner. In multiplayer the master client spawns them through the buffered
 * SpawnPickup RPC. Update also removes pickups whose PickupObject is flagged as collected.
 * startExitTimer triggers a respawn four seconds after it is called.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NetworkLevel : Photon.MonoBehaviour {

	
	public GameObject standbyCamera;
	public GameObject[] spawnPoints;
	public GameObject[] spawnPickups;
	public string levelName;
    
    /// <summary>
    /// Respawn countdown in whole seconds; decreaseTimeToExitLevel lowers it once per second and
    /// respawns the player at zero.
    /// </summary>
    private int timeUntilExit;
    
    private bool createNewRoom;
    private string roomToCreate;
    private string roomToJoin;
    private RoomInfo[] roomArray;
    /// <summary>
    /// Resources path of the rider prefab; in multiplayer the same string is passed to
    /// PhotonNetwork.Instantiate.
    /// </summary>
    private string riderToInstantiate;

    private string testLevelToJoin = "PRITEVIOTestGame31";

    private int maxPlayers = 10;

    private float centerX;
    private float centerY;

    public AudioSource audioSource;
    private bool audioOn;

    public Texture exitButtonTexture;

    private GUIStyle hudStyle;

    List<string> botsList = new List<string>();

    int timeUntilSpawn = 10;

    private bool isSinglePlayer;

    private int numBots;

    private float playerY;

    /// <summary>
    /// Order matters: the index sent to SpawnPickup and PickupSpawner.SpawnPickup selects from this
    /// list, so 0 is a bottle, 1 a rocket and 2 a spring.
    /// </summary>
    private List<string> pickupsList = new List<string>();

    /// <summary>
    /// Time.time at which Update runs the next pickup pass.
    /// </summary>
    private float spawnWaitExpire;

    // Use this for initialization
    void Start () {
        numBots = GameManager.Instance.getNumberBots();

        botsList.Add("BotBC");
        botsList.Add("BotBT");
        botsList.Add("BotGC");
        botsList.Add("BotGT");
        botsList.Add("BotGTN");
        botsList.Add("BotBTN");

        isSinglePlayer = GameManager.Instance.getSinglePlayer();

        pickupsList.Add("PickupBottle");
        pickupsList.Add("PickupRocket");
        pickupsList.Add("PickupSpring");

        audioOn = GameManager.Instance.getAudioToggle();

        if (audioOn) {
            audioSource.Play();
        }

        riderToInstantiate = GameManager.Instance.getRider();

        

        GameManager.Instance.loadPlayerPrefs();

        createNewRoom = GameManager.Instance.getCreateNewRoom();
        
        // The multiplayer branches finish asynchronously and place the player later from
        // OnJoinedRoom.
        if (isSinglePlayer) {
            StartSinglePlayerGame();
        } else if (createNewRoom) {
            CreateNewRoom();
        } else {
            JoinExistingRoom();
        }
        
        timeUntilExit = 4;

        // Integer division comes before the subtraction: on a 1920x1080 screen centerX is 760 and
        // centerY is 390.
        centerX = (Screen.width / 2) - 200;
        centerY = (Screen.height / 2) - 150;

        // Only the client that owns pickups arms the timer; on the others spawnWaitExpire stays 0,
        // so the first Update runs the pass at once, where a non-master only logs.
        if(PhotonNetwork.isMasterClient || PhotonNetwork.playerList.Length <= 1 || isSinglePlayer)
        {
            SpawnAllPickups();
        }
	}

    void OnGUI() {
        GUI.depth = 1;
        
        if (GUI.Button(new Rect(10, 10, 120, 60), exitButtonTexture, GUIStyle.none)) {
            exitLevel();
        }

		GUI.color = Color.red;
		GUIStyle s = GUI.skin.GetStyle("Label");
		// This changes the skin's shared Label style, so other labels drawn with it are
		// right-aligned too.
		s.alignment = TextAnchor.MiddleRight;
		
		GUI.Label(new Rect(Screen.width - 303, 0, 300, 60), "<color=#cc3423ff><size=50>"+GameManager.Instance.getKills()+"/"+GameManager.Instance.getDeaths()+"</size></color>", s);
    }

    void CreateNewRoom() {
        roomToCreate = GameManager.Instance.getRoomToCreate();
        roomArray = PhotonNetwork.GetRoomList();
        bool allowCreate = true;
        // Checks the name against the lobby's room list; a match sends the player to
        // DuplicateNameMenu instead of creating a room.
        foreach (RoomInfo item in roomArray)
        {
            if(item.name == roomToCreate)
            {
                allowCreate = false;
            }
        }
        if (allowCreate)
        {
            RoomOptions ro = new RoomOptions();
            ExitGames.Client.Photon.Hashtable roomProperties = new ExitGames.Client.Photon.Hashtable();
            roomProperties["LevelName"] = levelName;
            ro.customRoomProperties = roomProperties;
            // Listing LevelName here exposes it in the lobby's room list, not only inside the
            // room.
            string[] lobbyProperties = new string[] { "LevelName" };
            ro.customRoomPropertiesForLobby = lobbyProperties;

            PhotonNetwork.CreateRoom(roomToCreate, true, true, maxPlayers, ro.customRoomProperties, lobbyProperties);
        }
        else
        {
            Application.LoadLevel("DuplicateNameMenu");
        }

    }

    void JoinExistingRoom() {
        roomToJoin = GameManager.Instance.getRoomToJoin();
        PhotonNetwork.JoinRoom(roomToJoin, true);
    }

    void OnPhotonCreateFailed() {
        Debug.Log("create room failed");
        // The name was taken after the lobby list above was read.
        Application.LoadLevel("DuplicateNameMenu");
    }

    /// <summary>
    /// Photon calls this once creating or joining succeeds, and only then can the rider be
    /// network-instantiated.
    /// </summary>
    void OnJoinedRoom() {
        StartMultiGame();    
    }

    string GetUniqueName() {
        // The result is local time text plus a number from 1000 to 9998, because the int overload
        // of Random.Range excludes its maximum.
        string timeStamp = System.DateTime.Now.ToString();
        return timeStamp + UnityEngine.Random.Range(1000, 9999).ToString();
    }

    // http://answers.unity3d.com/questions/15291/find-all-free-spawn-point-locations.html
    GameObject GetSpawnPoint() {
        List<GameObject> allFreeSpawns = new List<GameObject>();
        
       int layerMask = 1 << LayerMask.NameToLayer("PlayerLayer");
        
        foreach (GameObject spawn in spawnPoints)
        {
            // A spawn counts as occupied when any PlayerLayer collider lies within 1 unit of it;
            // colliders on other layers are ignored.
            Collider[] hitColliders = Physics.OverlapSphere(spawn.transform.position, 1.0f, layerMask);
            
            if (hitColliders == null || hitColliders.Length == 0 )
            {
                allFreeSpawns.Add(spawn);
            }
        }
        
        if (allFreeSpawns.Count == 0)        
        {        
			Debug.Log("No free spawn points!");			
			// When every spawn is occupied, the second entry is used, so spawnPoints needs at
			// least two elements.
			return spawnPoints[1];			
		}       
		return allFreeSpawns[UnityEngine.Random.Range(0,allFreeSpawns.Count)];        
	}

    void StartSinglePlayerGame() {
        InstantiatePlayerCharacter();

        for (int i = 0; i < numBots; i++) {
            SpawnBot();
        }
    }

    public void SpawnBot() {
        
        int number = UnityEngine.Random.Range(0, botsList.Count);

        string bot = botsList[number];

        GameObject randomSpawn = GetSpawnPoint();

        // Each spawn point keeps its exact position and facing on a child named Cube.
        Vector3 spawnPos = randomSpawn.transform.Find("Cube").transform.position;
        Quaternion spawnRot = randomSpawn.transform.Find("Cube").transform.rotation;
        
        Vector3 position = Vector3.zero;
        Quaternion rotation = Quaternion.identity;

        // The prefab root stays at the origin; only its Player child is moved onto the spawn.
        GameObject botInstance = Instantiate(Resources.Load(bot), position, rotation) as GameObject;

        botInstance.name = "BOT";

        GameObject player = botInstance.transform.FindChild("Player").gameObject;

        player.GetComponent<BotController>().isHit = false;

        player.transform.position = spawnPos;
        player.transform.rotation = spawnRot;

    }

    void StartMultiGame() {
        InstantiatePlayerCharacter();
    }

    void SpawnNetworkPickups() {
       

    }

    void InstantiatePlayerCharacter() {
        // Get a random entry location
        GameObject randomSpawn = GetSpawnPoint();

        Vector3 spawnPos = randomSpawn.transform.Find("Cube").transform.position;
        Quaternion spawnRot = randomSpawn.transform.Find("Cube").transform.rotation;

        playerY = spawnPos.y;

        Vector3 position = Vector3.zero;
        Quaternion rotation = Quaternion.identity;

        // The standby camera is switched off on every placement, respawns included.
        standbyCamera.SetActive(false);

        GameObject obj;
        if (isSinglePlayer) {
            obj = Instantiate(Resources.Load(riderToInstantiate), position, rotation) as GameObject;
        } else {
            string nameToAssign = GameManager.Instance.getPlayerDisplayName();
            obj = PhotonNetwork.Instantiate(riderToInstantiate, position, rotation, 0);
            PhotonView p = obj.GetPhotonView();
            p.owner.name = nameToAssign;
            // AllBuffered keeps the SetName call on the server, so players who join later also
            // receive the display name.
            p.RPC("SetName", PhotonTargets.AllBuffered, nameToAssign);
        }
        
        obj.name = GetUniqueName();

        GameObject player = obj.transform.FindChild("Player").gameObject;

        player.GetComponent<PlayerRelativeControllerCSharp>().isHit = false;

        player.transform.position = spawnPos;
        player.transform.rotation = spawnRot;

        obj.GetComponent<NetworkCharacter>().ListenForCollisions();


    }

    IEnumerator OnLeftRoom() {
        // Waits until the room is gone and the client is connected again, then reloads the current
        // scene.
        while (PhotonNetwork.room != null || !PhotonNetwork.connected) {
            yield return 0;
        }
        Application.LoadLevel(Application.loadedLevel);
    }

    public void exitLevel() {

        GameManager.Instance.exitLevel();

    }

    public void startExitTimer() {
        timeUntilExit = 4;
        // The first tick comes after 1 second, then one each second; starting from 4, the count
        // reaches 0 on the fourth tick, about 4 seconds after this call.
        InvokeRepeating("decreaseTimeToExitLevel", 1, 1);
    }

    public void decreaseTimeToExitLevel() {
        timeUntilExit--;
        if(timeUntilExit <= 0) {
            Respawn();
        }
    }

    void Respawn() {
        // Stops the repeating countdown before the player is placed again, and restores the count
        // for the next death.
        CancelInvoke("decreaseTimeToExitLevel");
        timeUntilExit = 4;
        if (isSinglePlayer) {
            InstantiatePlayerCharacter();
        } else {
            InstantiatePlayerCharacter();
        }
    }

    void SpawnAllPickups()
    {
        // This only arms the timer; Update does the spawning once Time.time reaches this value, 10
        // seconds from now.
        spawnWaitExpire = Time.time + timeUntilSpawn;
    }

    [RPC]
    public void SpawnPickup(int pickupInt) {
        
        // The RPC reaches every client, but only the master or a lone player instantiates, so each
        // pickup is created once as a room-owned scene object.
        if(PhotonNetwork.isMasterClient || PhotonNetwork.playerList.Length <= 1) {
        foreach (GameObject spawner in spawnPickups) {
           
            float radius = 0.5f;
            
            Vector3 position = spawner.transform.Find("Cube").transform.position;
            Quaternion rotation = Quaternion.identity;

            // CheckSphere tests all layers within 0.5 units, so any collider at the spawner's Cube
            // blocks the spawn.
            if (Physics.CheckSphere(position, radius)) {
                Debug.Log("already an object here no spawn");
            } else {
                Debug.Log("Players in room at pickup spawn " + PhotonNetwork.playerList.Length);
                PhotonNetwork.InstantiateSceneObject(pickupsList[pickupInt], position, rotation, 0, null);
            }
        }
    }
    }

	// Update is called once per frame
	void Update ()
    {
        if (Time.time >= spawnWaitExpire)
        {
            foreach (GameObject spawner in spawnPickups)
             {
                PickupSpawner pickupSpawner = spawner.GetComponent<PickupSpawner>();

                if (isSinglePlayer) {
                    int randomPickup = UnityEngine.Random.Range(0, pickupsList.Count);

                    // In single player each spawner picks its own pickup type and spawns it
                    // locally.
                    pickupSpawner.SpawnPickup(randomPickup);
                } else {
                    Debug.Log("spawning multi pickups");
                    if(PhotonNetwork.isMasterClient || PhotonNetwork.playerList.Length <= 1) {
                        int randomPickup = UnityEngine.Random.Range(0, pickupsList.Count);

                        // Sends one RPC per spawner; each received call walks all spawners and
                        // fills any that are still free with that call's pickup type.
                        GetComponent<PhotonView>().RPC("SpawnPickup", PhotonTargets.AllBuffered, randomPickup);
                    }
                    else {
                        Debug.Log("cannot spawn as not master");
                    }


                }
            }

            // The next pass is timed from now, so a late frame pushes later passes back.
            spawnWaitExpire = Time.time + timeUntilSpawn;
        }
        

        // Every frame, pickups are gathered by their three tags; objects without a PickupObject
        // component are skipped.
        GameObject[] springs = GameObject.FindGameObjectsWithTag("PickupSpring");
        GameObject[] rockets = GameObject.FindGameObjectsWithTag("PickupRocket");
        GameObject[] bottles = GameObject.FindGameObjectsWithTag("PickupBottle");

        List<GameObject> allPickups = new List<GameObject>();

        foreach (GameObject pickup in springs) {
            allPickups.Add(pickup);
        }

        foreach (GameObject pickup in rockets) {
            allPickups.Add(pickup);
        }

        foreach (GameObject pickup in bottles) {
            allPickups.Add(pickup);
        }

        foreach (GameObject pickup in allPickups)
        {
            PickupObject pickupObj = pickup.GetComponent<PickupObject>();
            if (pickupObj != null)
            {
                if (pickupObj.pickedUp)
                {
                    Debug.Log("Players in room" + PhotonNetwork.playerList.Length);
                    if (isSinglePlayer)
                    {
                        Destroy(pickupObj.gameObject);
                    }
                    else
                    {
                        // Only the master or a lone player removes networked pickups; other
                        // clients leave flagged objects in place.
                        if (PhotonNetwork.isMasterClient || PhotonNetwork.playerList.Length <= 1)
                        {
                            PhotonNetwork.Destroy(pickupObj.gameObject);
                        }
                    }
                }
            }
        }
        
	
	}
}
