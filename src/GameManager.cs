/*
 * Keeps the player's persistent game state in one component that survives scene loads and is
 * reached through the static Instance property, which creates a GameObject carrying it on first
 * access. Kill and death counts, unlock flags and service credentials are read from PlayerPrefs in
 * Start and written back by savePlayerPrefs. The unlock and pickup setters, exitToLevel and
 * OnApplicationQuit all call savePlayerPrefs. exitLevel compares the lifetime kill count to four
 * thresholds to pick the next scene, then exitToLevel leaves the Photon room, loads that scene,
 * saves and posts the achievements through PRITEVIOServiceHelper.
 */
using UnityEngine;

public class GameManager : Photon.MonoBehaviour {
	public bool isPlayerLoggedIn;
	
	private string playerName;
	/// <summary>
	/// Assigned only by the Instance getter and cleared in OnApplicationQuit.
	/// </summary>
	private static GameManager instance;
	
	//Stores if player has unlocked the tallBike accessory
	private bool tallBikeAvailable;
	/// <summary>
	/// Int copy of tallBikeAvailable, used only to move the flag in and out of PlayerPrefs, which
	/// stores ints. The other ...Int fields below work the same way: 1 is written for true, and any
	/// value above 0 reads back as true.
	/// </summary>
	private int tallBikeAvailableInt;
	
	//Stores if player has unlocked the twenty nine accessory
	private bool twentyNinerAvailable;
	private int twentyNinerAvailableInt;

	//Stores if player has unlocked the turbo speed boost
	private bool hasTurboSpeed;
	private int hasTurboSpeedInt;

	//Stores if player has unlocked the big glove upgrade
	private bool bigGloveAvailable;
	private int bigGloveAvailableInt;
	
	//Stores if the player has picked up the invincibility pickup;
	private bool pickedUpInvincibility;
	private int pickedUpInvincibilityInt;

	//stores speed boost:
	private bool pickedUpSpeed;
	private int pickedUpSpeedInt;

	//spring:
	private bool pickedUpSpring;
	private int pickedUpSpringInt;
	
	//Stores the number of AI controlled players
	private int numberBots;

	private bool createNewGame;
	private bool createNewRoom;
	
	private bool singlePlayerToggle;


	/// <summary>
	/// Service values loaded from and saved to PlayerPrefs under keys of the same names;
	/// PRITEVIOServiceHelper reads and writes them through the getters and setters below.
	/// </summary>
	private string PRITEVIOUsername;
	private string PRITEVIOPassword;
	private string NBBUID;
	private string PRITEVIOToken;

	
	//Stores player 1's rotation data
	public Quaternion playerOneRot;
	public static int playerOne = 0;
	public static int playerTwo = 0;
	
	//Stores the list of rooms
	public RoomInfo[] roomArray;
	//Stores if the rooms are ready to be looped
	public bool roomsReady = false;
	
	private bool playerControlsEnabled;

	private PhotonView myPhotonView;
	private string lastLevelMethod;
	private string lastRoomName;
	
	//Stores the number of times the player has died
	private int deaths;
	//Stores the number of times the player has cocked their glove
	private int kills;
	//Stores kills this round
	private int killsThisRound;
	
	/// <summary>
	/// Defaults used until setLevel or setRider replace them; neither value is saved to
	/// PlayerPrefs.
	/// </summary>
	private string activeLevel = "LevelPrototypeMulti";
	private string activeRider = "Player Relative Controls GC";

	//Stores generic stuff
	private int activeRounds = 1;
	private int roundToStart = 1;
	private bool isLevelActive = true;
	private int numPlayers = 1;
	
	//Stores the network instantiated player gameobject.
	GameObject currentPlayerInstance;
	
	bool isWebPlayer;

	string loserName = string.Empty;
	
	Camera standbyCamera;
	bool audioToggle = true;

	/// <summary>
	/// Lifetime kill thresholds, read only by exitLevel. Reaching one only picks the unlock scene
	/// there; it does not set the matching flag.
	/// </summary>
	int tallBikeKillsRequired = 100;

	int twentyNinerKillsRequired = 200;

	int turboBoostKillsRequired = 300;

	int bigGloveKillsRequired = 400;

	PRITEVIOServiceHelper serviceHelper = new PRITEVIOServiceHelper();

	string playerDisplayName = string.Empty;

	string roomToCreate = string.Empty;

	string roomToJoin = string.Empty;

	/// <summary>
	/// DontDestroyOnLoad keeps this component and its counts alive across the scene loads in
	/// exitToLevel. Prefs are loaded here rather than when the component is created, so code that
	/// reads counts before Unity calls Start sees the defaults.
	/// </summary>
	void Start () {
		DontDestroyOnLoad(this);
		playerOneRot = Quaternion.identity;
		isWebPlayer = Application.isWebPlayer;
		loadPlayerPrefs();
    }

	/// <summary>
	/// Creates a GameObject named GameManager carrying this component when no instance is stored;
	/// after OnApplicationQuit clears the field, the next access creates a new one.
	/// </summary>
	public static GameManager Instance {
		get {
			//Check if there is a GameManager instance. If not, create one.
			if (instance == null) {
				instance = new GameObject("GameManager").AddComponent<GameManager>();
			}
			return instance;
		}
	}
	
	void OnGUI () {
	}

	public void exitLevel () {

		// Thresholds are checked from highest to lowest, and a threshold counts only while its
		// unlock is still off. For example, 250 kills with nothing unlocked fail 400 and 300, pass
		// 200, and load UnlockedTwentyNiner. If the twenty niner is already unlocked, the same 250
		// kills fall through to the 100 check and load UnlockedPlayer.
		if ( !bigGloveAvailable && kills >= bigGloveKillsRequired ){
			exitToLevel ( "UnlockedBigGlove" );
		}
		else if (!hasTurboSpeed && kills >= turboBoostKillsRequired){
			exitToLevel ( "UnlockedTurboSpeed" );
		}
		else if (!twentyNinerAvailable && kills >= twentyNinerKillsRequired){
			exitToLevel ( "UnlockedTwentyNiner" );
		}
		else if (!tallBikeAvailable && kills >= tallBikeKillsRequired){
			exitToLevel ( "UnlockedPlayer" );
		}
		else {
			// Reached when kills are under 100, or when every threshold reached is already
			// unlocked.
			exitToLevel ( "MainMenu" );
		}
	}

	private void exitToLevel(string LevelToLoad){
		if(PhotonNetwork.connected){
			PhotonNetwork.LeaveRoom();
		}
		// Saving and posting follow the load call; this object survives the load because Start
		// called DontDestroyOnLoad.
		Application.LoadLevel(LevelToLoad);
		savePlayerPrefs();
		// PostAchievements makes blocking HTTP requests and may log in again, so this call waits
		// until the service answers or fails.
		PRITEVIOServiceHelper serviceHelper = new PRITEVIOServiceHelper();
		serviceHelper.PostAchievements();
	}
	
	public void destroyPlayer () {
		// Leaves the room without the connected check used in exitToLevel, then destroys the
		// stored player object.
		leavePRITEVIOTestGame();

		Destroy (currentPlayerInstance);
	}

	public void leavePRITEVIOTestGame () {
		PhotonNetwork.LeaveRoom ();
	}
	
	/// <summary>
	/// PlayerPrefs returns 0 or an empty string for keys never written, so a first run loads zero
	/// counts, every flag locked and empty credentials.
	/// </summary>
	public void loadPlayerPrefs () {
		deaths = PlayerPrefs.GetInt ("Deaths");
		kills = PlayerPrefs.GetInt ("Kills");
		
		tallBikeAvailableInt = PlayerPrefs.GetInt ("Tall Bike Unlocked");
		
		// This key string must stay identical, spelling included, to the one in savePlayerPrefs,
		// or the flag will not round-trip.
		bigGloveAvailableInt = PlayerPrefs.GetInt ("Big Glove Unklocked");
		
		twentyNinerAvailableInt = PlayerPrefs.GetInt ("Twenty Niner Unlocked");
		
		hasTurboSpeedInt = PlayerPrefs.GetInt ("Turbo Speed Unlocked");

		pickedUpSpeedInt = PlayerPrefs.GetInt ("Picked Up Speed");
		
		pickedUpInvincibilityInt = PlayerPrefs.GetInt ("Picked Up Invincibility");

		pickedUpSpringInt = PlayerPrefs.GetInt ("Picked Up Spring");
		

		PRITEVIOUsername = PlayerPrefs.GetString ( "PRITEVIOUsername" );
		PRITEVIOPassword = PlayerPrefs.GetString ( "PRITEVIOPassword" );
		NBBUID = PlayerPrefs.GetString ( "NBBUID" );
		PRITEVIOToken = PlayerPrefs.GetString ( "PRITEVIOToken" );

		// Any positive stored value means unlocked; 0 or a negative value means locked.
		if (tallBikeAvailableInt > 0) {
			tallBikeAvailable = true;
		}
		else {
			tallBikeAvailable = false;
		}
		
		if (bigGloveAvailableInt > 0) {
			bigGloveAvailable = true;
		}
		else {
			bigGloveAvailable = false;
		}
		
		if (twentyNinerAvailableInt > 0) {
			twentyNinerAvailable = true;
		}
		else {
			twentyNinerAvailable = false;
		}
		
		if (hasTurboSpeedInt > 0) {
			hasTurboSpeed = true;
		}
		else {
			hasTurboSpeed = false;
		}

		pickedUpSpeed = pickedUpSpeedInt > 0;
		pickedUpInvincibility = pickedUpInvincibilityInt > 0;
		pickedUpSpring = pickedUpSpringInt > 0;

		// Only switches the login flag on; an empty username leaves the flag as it was.
		if (PRITEVIOUsername != null && PRITEVIOUsername != string.Empty) {
			isPlayerLoggedIn = true;
		}
	}
	
	/// <summary>
	/// Writes counts and credentials first, then turns each bool into 1 or 0 in its int copy before
	/// storing it under the key loadPlayerPrefs reads. killsThisRound, numberBots and the other
	/// session values are not saved.
	/// </summary>
	public void savePlayerPrefs () {
		PlayerPrefs.SetInt ("Deaths", deaths);
		PlayerPrefs.SetInt ("Kills", kills);

		PlayerPrefs.SetString ("PRITEVIOUsername", PRITEVIOUsername);
		PlayerPrefs.SetString ("PRITEVIOPassword", PRITEVIOPassword);
		PlayerPrefs.SetString ("NBBUID", NBBUID);
		PlayerPrefs.SetString ("PRITEVIOToken", PRITEVIOToken);
		
		if (tallBikeAvailable) {
			tallBikeAvailableInt = 1;
		}
		else {
			tallBikeAvailableInt = 0;
		}
		
		if (bigGloveAvailable) {
			bigGloveAvailableInt = 1;
		}
		else {
			bigGloveAvailableInt = 0;
		}
		
		if (twentyNinerAvailable) {
			twentyNinerAvailableInt = 1;
		}
		else {
			twentyNinerAvailableInt = 0;
		}
		
		if (hasTurboSpeed) {
			hasTurboSpeedInt = 1;
		}
		else {
			hasTurboSpeedInt = 0;
		}

		if (pickedUpSpeed) {
			pickedUpSpeedInt = 1;
		}
		else {
			pickedUpSpeedInt = 0;
		}
		
		if (pickedUpInvincibility) {
			pickedUpInvincibilityInt = 1;
		}
		else {
			pickedUpInvincibilityInt = 0;
		}
		
		if (pickedUpSpring) {
			pickedUpSpringInt = 1;
		}
		else {
			pickedUpSpringInt = 0;
		}	

		PlayerPrefs.SetInt ("Tall Bike Unlocked", tallBikeAvailableInt);
		
		PlayerPrefs.SetInt ("Big Glove Unklocked", bigGloveAvailableInt);
		
		PlayerPrefs.SetInt ("Twenty Niner Unlocked", twentyNinerAvailableInt);
		
		PlayerPrefs.SetInt ("Turbo Speed Unlocked", hasTurboSpeedInt);

		PlayerPrefs.SetInt ("Picked Up Speed", pickedUpSpeedInt);
		
		PlayerPrefs.SetInt ("Picked Up Invincibility", pickedUpInvincibilityInt);

		PlayerPrefs.SetInt ("Picked Up Spring", pickedUpSpringInt);
	}
	
	/// <summary>
	/// Saves before clearing instance, so the final counts and flags are kept.
	/// </summary>
	public void OnApplicationQuit () {
		savePlayerPrefs();
		instance = null;
	}
	
	public void startState () {
		isLevelActive = true;
	}
	
	public GameObject getCurrentPlayerInstance () {
		return currentPlayerInstance;
	}
	

	public int getDeaths () {
		return deaths;
	}
	
	public void incrementDeaths () {
		deaths++;
	}
	
	public void setDeaths ( int newDeaths ) {
		deaths = newDeaths;
	}
	
	public int getKills () {
		return kills;
	}
	
	/// <summary>
	/// Lifetime count that is saved to PlayerPrefs and compared with the unlock thresholds;
	/// killsThisRound is counted separately and never saved.
	/// </summary>
	public void incrementKills () {
		kills++;
	}
	
	public int getKillsThisRound () {
		return killsThisRound;
	}
	
	public void incrementKillsThisRound () {
		killsThisRound++;
	}
	
	public int getNumberBots () {
		return numberBots;
	}
	
	/// <summary>
	/// Also used by ReconcileAchievements to raise the local count to a higher value held by the
	/// service.
	/// </summary>
	public void setKills ( int newKills ) {
		kills = newKills;
	}
	
	public void setNumberBots (int newNumberBots ) {
		numberBots = newNumberBots;
	}
	
	public bool getSinglePlayer () {
		return singlePlayerToggle;
	}

	public bool getWebPlayer () {
		return isWebPlayer;
	}

	public void setSinglePlayer ( bool newSinglePlayerToggle ) {
		singlePlayerToggle = newSinglePlayerToggle;
	}
	
	public bool getAudioToggle () {
		return audioToggle;
	}
	
	public void setAudioToggle ( bool newAudioToggle ) {
		audioToggle = newAudioToggle;
	}

	public string getPlayerDisplayName () {
		return playerDisplayName;
	}
	public void setPlayerDisplayName ( string newDisplayName ) {
		playerDisplayName = newDisplayName;
	}

	public string getPRITEVIOUsername () {
		return PRITEVIOUsername;
	}
	public void setPRITEVIOUsername ( string newPRITEVIOUsername ) {
		PRITEVIOUsername = newPRITEVIOUsername;
	}

	public string getPRITEVIOPassword () {
		return PRITEVIOPassword;
	}
	public void setPRITEVIOPassword ( string newPRITEVIOPassword ) {
		PRITEVIOPassword = newPRITEVIOPassword;
	}

	public string getNBBUID () {
		return NBBUID;
	}
	public void setNBBUID ( string newNBBUID ) {
		NBBUID = newNBBUID;
	}

	public string getPRITEVIOToken () {
		return PRITEVIOToken;
	}
	public void setPRITEVIOToken ( string newPRITEVIOToken ) {
		PRITEVIOToken = newPRITEVIOToken;
	}

	public bool getCreateNewRoom () {
		return createNewRoom;
	}
	public void setCreateNewRoom ( bool newCreateNewRoom ) {
		createNewRoom = newCreateNewRoom;
	}
	public string getRoomToCreate () {
		return roomToCreate;
	}
	public void setRoomToCreate ( string newRoomToCreate ) {
		roomToCreate = newRoomToCreate;
	}
	
	public string getRoomToJoin () {
		return roomToJoin;
	}
	public void setRoomToJoin ( string newRoomToJoin ) {
		roomToJoin = newRoomToJoin;
	}
	
	public bool getLevelActive () {
		return isLevelActive;
	}
	public void setLevelActive ( bool newLevelActive ){
		isLevelActive = newLevelActive;
	}
	public bool getPlayerControlsEnabled () {
		return playerControlsEnabled;
	}
	
	public void setPlayerControlsEnabled ( bool newPlayerControlsEnabled ) {
		playerControlsEnabled = newPlayerControlsEnabled;
	}
	
	public void setPickedUpSpeed (bool newPickedUpSpeed) {
		// Saves only when the value actually changes; the unlock setters below save on every call.
		if (newPickedUpSpeed != pickedUpSpeed) {
			pickedUpSpeed = newPickedUpSpeed;
			savePlayerPrefs();
		}
	}
	
	public bool getPickedUpSpeed () {
		return pickedUpSpeed;
	}
	
	public void setPickedUpInvincibility (bool newPickedUpInvincibility) {
		if (newPickedUpInvincibility != pickedUpInvincibility) {
			pickedUpInvincibility = newPickedUpInvincibility;
			savePlayerPrefs();
		}
	}

	public bool getPickedUpInvincibility () {
		return pickedUpInvincibility;
	}

	public void setPickedUpSpring (bool newPickedUpSpring) {
		if (newPickedUpSpring != pickedUpSpring) {
			pickedUpSpring = newPickedUpSpring;
			savePlayerPrefs();
		}
	}

	public bool getPickedUpSpring () {
		return pickedUpSpring;
	}

	public void setTwentyNinerAvailable (bool newTwentyNiner) {
		twentyNinerAvailable = newTwentyNiner;
		savePlayerPrefs();
	}
	
	public bool getTwentyNinerAvailable () {
		return twentyNinerAvailable;
	}
	
	public void setTurboSpeedAvailable (bool newTurboSpeed) {
		hasTurboSpeed = newTurboSpeed;
		savePlayerPrefs();
	}
	
	public bool getTurboSpeedAvailable () {
		return hasTurboSpeed;
	}
	
	public void setTallBikeAvailable (bool newTallBike) {
		tallBikeAvailable = newTallBike;
		savePlayerPrefs();
	}
	
	public bool getTallBikeAvailable () {
		return tallBikeAvailable;
	}
	
	public void setBigGloveAvailable (bool newGlove) {
		bigGloveAvailable = newGlove;
		savePlayerPrefs();
	}
	
	public bool getBigGloveAvailable () {
		return bigGloveAvailable;
	}
	
	
	//stores loser name
	
	public string getLoserName () {
		return loserName;
	}
	
	public void setNumPlayers (int newNumPlayers) {
		numPlayers = newNumPlayers; 
	}
	
	public int getNumPlayers () {
		return numPlayers;
	}
	
	//Sets the active level
	public void setLevel ( string newLevel ){
		activeLevel = newLevel;
	}
	//Gets the active level.
	public string getLevel () {
		return activeLevel;
	}
	
	public bool getLoginStatus () {
		return isPlayerLoggedIn;
	}
	
	public void setLoginStatus ( bool newLoginStatus ) {
		// Overrides the flag that loadPlayerPrefs derives from the stored username.
		isPlayerLoggedIn = newLoginStatus;
	}

	public string getRider () {
		return activeRider;
	}
	
	public void setRider ( string newRider ) {
		activeRider = newRider;
	}
	
	//Starts the game at a given round.
	public int getRoundToStart () {
		return roundToStart;
	}
	
	public void setRoundToStart ( int newRound ) {
		roundToStart = newRound;
	}
	
	public int getRounds () {
		return activeRounds;
	}
	
	public void setRounds ( int newRounds ) {
		activeRounds = newRounds;
	}
	
	public string getPlayerName () {
		return playerName;
	}
	
	public void setPlayerName ( string newPlayerName ) {
		
		playerName = newPlayerName;
	}
}
