/*
 * Collects the room name, display name, level and rider for a new multiplayer game, and hides
 * rider buttons GameManager marks as unavailable. It connects to Photon if not already connected.
 * The Play button starts the game only once that connection is ready. StartGame then writes every
 * choice into GameManager and loads the chosen level scene by name.
 */
using UnityEngine;

public class UIControllerSetupMenuCreateGame : MonoBehaviour {
	
	public tk2dUILayout windowLayout;
	public tk2dUITextInput gameNameInput;
	public tk2dUITextInput displayNameInput;
	
	private bool _isPlayerLoggedIn;
	
	private int windowWidth = Screen.width/2;
	private int windowHeight = Screen.height/2;
	
	private int selectedLevel;
	private int selectedRider;
	private string levelToStart = "LevelOldBelgium";
	private string riderToStart;
	private bool tallBikesAvailable;
	private bool twentyNinersAvailable;
	private bool hasBigGlove;
	
	public tk2dUIToggleButtonGroup characterButtons;
	public tk2dUIToggleButton tallBikeGirl;
	public tk2dUIToggleButton tallBikeGuy;
	public tk2dUIToggleButton twentyNinerGirl;
	public tk2dUIToggleButton twentyNinerGuy;
	
	private string savedDisplayName;
	
	// Use this for initialization
	void Start () {	
		tallBikesAvailable = GameManager.Instance.getTallBikeAvailable();
		twentyNinersAvailable = GameManager.Instance.getTwentyNinerAvailable();
		hasBigGlove = GameManager.Instance.getBigGloveAvailable();
		savedDisplayName = GameManager.Instance.getPlayerDisplayName();
		// A saved name fills in the field; an empty one leaves the input's own default text.
		if (savedDisplayName!=string.Empty) {
			displayNameInput.Text = savedDisplayName;
		}
		
		Vector3 positionTallBikeGuy = tallBikeGuy.transform.position;
		Vector3 positionTallBikeGirl = tallBikeGirl.transform.position;
		Vector3 positionTwentyNinerGuy = twentyNinerGuy.transform.position;
		Vector3 positionTwentyNinerGirl = twentyNinerGirl.transform.position;
		
		// All rider buttons share the tall-bike guy's x, so available ones line up in one column,
		// while unavailable ones are disabled and moved to x = 100.
		float positionCharacterX = tallBikeGuy.transform.position.x;		
		if (!tallBikesAvailable) {
			tallBikeGuy.enabled = false;
			tallBikeGirl.enabled = false;
			positionTallBikeGuy.x = 100f;
			positionTallBikeGirl.x = 100f;
		} else {	
			tallBikeGuy.enabled = true;
			tallBikeGirl.enabled = true;
			positionTallBikeGuy.x = positionCharacterX;
			positionTallBikeGirl.x = positionCharacterX;
		}		
		tallBikeGuy.transform.position = positionTallBikeGuy;
		tallBikeGirl.transform.position = positionTallBikeGirl;
		
		if (!twentyNinersAvailable) {
			twentyNinerGuy.enabled = false;
			twentyNinerGirl.enabled = false;
			positionTwentyNinerGuy.x = 100f;
			positionTwentyNinerGirl.x = 100f;
		} else {
			twentyNinerGuy.enabled = true;
			twentyNinerGirl.enabled = true;
			positionTwentyNinerGuy.x = positionCharacterX;
			positionTwentyNinerGirl.x = positionCharacterX;
		}		
		twentyNinerGuy.transform.position = positionTwentyNinerGuy;
		twentyNinerGirl.transform.position = positionTwentyNinerGirl;
		
		// The rider group reports only a change, so its first selection is read here.
		CharacterSelected(characterButtons);
		
		if (!PhotonNetwork.connected) {
			connectPUN();
		}		
	}
	
	void connectPUN () {
		// Connects with Photon's stored settings, and autoCleanUpPlayerObjects removes a player's
		// networked objects when that player leaves.
		PhotonNetwork.ConnectUsingSettings("0.2");  
		PhotonNetwork.autoCleanUpPlayerObjects = true;			
	}
	
	void PlayButtonClicked () {
		// Clicks made before the connection is ready are ignored, not queued.
		if (PhotonNetwork.connectedAndReady) {
			StartGame();
		}
    }
    
    void MainMenuButtonClicked () {
    	Application.LoadLevel("MainMenu");
    }
    
    /// <summary>
    /// Indices past 2 fall back to LevelOldBelgium, which levelToStart also holds until a level is
    /// chosen.
    /// </summary>
    void LevelSelected (tk2dUIToggleButtonGroup levelGroup) {
    	selectedLevel = levelGroup.SelectedIndex;
    	switch(selectedLevel) {
			case 0: 
				levelToStart = "LevelOldBelgium";
				break;
			case 1:
				levelToStart = "LevelZenvoNia";
				break;
			case 2:
				levelToStart = "LevelThunderdome";
				break;
			default: 
				levelToStart = "LevelOldBelgium";
				break;
		}
    }
    
    void CharacterSelected (tk2dUIToggleButtonGroup riderGroup) {
    	selectedRider = riderGroup.SelectedIndex;
    	// Each index maps to a rider prefab name. An index outside 0 to 5 keeps the previous name,
    	// and if none was set yet the big-glove suffix stands alone.
    	switch(selectedRider) {
	    	case 0:
				riderToStart = "Player Relative Controls BC";
				break;
			case 1:
				riderToStart = "Player Relative Controls GC";
				break;
			case 2:
				riderToStart = "Player Relative Controls BT";
				break;
			case 3:
				riderToStart = "Player Relative Controls GT";
				break;
			case 4:
				riderToStart = "Player Relative Controls BTN";
				break;
			case 5:
				riderToStart = "Player Relative Controls GTN";
				break;
			default:
				break;
		}
		
		// With the big glove, index 0 gives "Player Relative Controls BC_BG".
		if (hasBigGlove) {
			riderToStart = riderToStart + "_BG";
		}
		
		
    }
    
    
    
    void StartGame() {
    	string gameName = gameNameInput.Text;
    	// Every choice goes into GameManager before the scene loads, because LoadLevel destroys
    	// this menu along with its fields.
    	GameManager.Instance.setPlayerDisplayName(displayNameInput.Text);
		GameManager.Instance.setRoomToCreate(gameName);
		GameManager.Instance.setLevel(levelToStart);
		GameManager.Instance.setRider(riderToStart);
		GameManager.Instance.setSinglePlayer(false);
		Debug.Log("Set gameToCreate to "+gameName);
		Application.LoadLevel(levelToStart);
    }
	
	
	// Update is called once per frame
	void Update () {
		
	}
}
