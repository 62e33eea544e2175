using System;
using System.Collections.Generic;
using UnityEngine;

//PUN methods require the PUN package
public class UIControllerSetupMenuJoinGame : MonoBehaviour
{

    public tk2dUILayout windowLayout; // Reference to the UILayout component;
	
	public tk2dUIToggleButtonGroup selectGameGroup;
	public tk2dUIScrollableArea scrollArea;
	public tk2dUIToggleButton[] toggleButtonsArray;  //used to set the text names in the room select list
	public tk2dUIScrollableArea scrollableArea;
	
	int windowWidth = Screen.width / 2;
	int windowHeight = Screen.height / 2;

	bool _isPlayerLoggedIn = false;

	string selectedLevel;    //for selected name of the levelToLoad
	int selectedRider;       //for selected name of the riderPhysics script so we know which mesh to load for the rider
	string levelToStart;     //passed by the PlayButton into the GameManager for use when the level loads
	string riderToStart;    //passed by the PlayButton into the GameManager for use when the level loads
	
	RoomInfo[] roomsList;
	string selectedRoomName;
	
	List<RoomInfo> roomsListAvailable = new List<RoomInfo>();
	bool tallBikesAvailable;
	
	bool twentyNinersAvailable;
	
	bool hasBigGlove;
	
	public tk2dUITextInput displayNameInput;    
    public tk2dUIToggleButtonGroup characterButtons;
	public tk2dUIToggleButton tallBikeGirl;
	public tk2dUIToggleButton tallBikeGuy;
	public tk2dUIToggleButton twentyNinerGirl;
	public tk2dUIToggleButton twentyNinerGuy;
	public tk2dTextMesh loadingGamesTextMesh;
	public tk2dTextMesh noGamesTextMesh;
	public tk2dUILayout gamesList;
	
	float noGamesPosX, noGamesPosY, noGamesPosZ;
	float loadingGamePosX, loadingGamePosY, loadingGamePosZ;
	float gamesListPosX, gamesListPosY, gamesListPosZ;
	
	float toggleButtonPosX;
	
	bool gamesAvailable;
	
	string savedDisplayName;

	/// <summary>
	/// Saves the designed positions of the no-games text, loading text and games list before moving
	/// anything, so DisplayRoomsList can restore them exactly.
	/// </summary>
	void Start()
	{		
		hasBigGlove = GameManager.Instance.getBigGloveAvailable();
		
		savedDisplayName = GameManager.Instance.getPlayerDisplayName();
		
		// An empty saved name leaves the input as designed.
		if(savedDisplayName != string.Empty)
		{displayNameInput.Text = savedDisplayName;}
		
		//add a couple of safeguards that if there aren't any available games we need to let the player know.
		//we need to save the original positions of the toggleButton list and hide all the toggleButtons for now.
		noGamesPosX = noGamesTextMesh.transform.position.x;
		noGamesPosY = noGamesTextMesh.transform.position.y;
		noGamesPosZ = noGamesTextMesh.transform.position.z;
		
		gamesListPosX = gamesList.transform.position.x;
		gamesListPosY = gamesList.transform.position.y;
		gamesListPosZ = gamesList.transform.position.z;
		
		loadingGamePosX = loadingGamesTextMesh.transform.position.x;
		loadingGamePosY = loadingGamesTextMesh.transform.position.y;
		loadingGamePosZ = loadingGamesTextMesh.transform.position.z;
		
		// Hidden by a 100 unit shift along x rather than by disabling; DisplayRoomsList puts the
		// saved x back.
		noGamesTextMesh.transform.position = new Vector3(noGamesPosX - 100, noGamesPosY, noGamesPosZ);
		
		gamesList.transform.position = new Vector3(gamesListPosX - 100, gamesListPosY, gamesListPosZ);
		
		toggleButtonPosX = toggleButtonsArray[0].transform.position.x;
		
		//control which characters are visible to the player by looking for the availability variables that are tripped by accomplishments
		tallBikesAvailable = GameManager.Instance.getTallBikeAvailable();
		twentyNinersAvailable = GameManager.Instance.getTwentyNinerAvailable();
		
		Vector3 positionTallBikeGuy = tallBikeGuy.transform.position;
		Vector3 positionTallBikeGirl = tallBikeGirl.transform.position;
		Vector3 positionTwentyNinerGuy = twentyNinerGuy.transform.position;
		Vector3 positionTwentyNinerGirl = twentyNinerGirl.transform.position;
		
		// Read before any button moves, so both unlocked bike pairs line up on the tall bike guy's
		// designed column.
		float positionCharacterX = tallBikeGuy.transform.position.x;
				
		// Locked buttons are disabled and parked at x = 100 so they can't be picked.
		if (tallBikesAvailable == false)
		{
			tallBikeGuy.enabled = false;
			tallBikeGirl.enabled = false;
			positionTallBikeGuy.x = 100f;
			positionTallBikeGirl.x = 100f;

		}
		else
		{
			tallBikeGuy.enabled = true;
			tallBikeGirl.enabled = true;
			positionTallBikeGuy.x = positionCharacterX;
			positionTallBikeGirl.x = positionCharacterX;
			
		}
		
		tallBikeGuy.transform.position = positionTallBikeGuy;
		tallBikeGirl.transform.position = positionTallBikeGirl;
		
		if (twentyNinersAvailable == false)
		{
			twentyNinerGuy.enabled = false;
			twentyNinerGirl.enabled = false;
			positionTwentyNinerGuy.x = 100f;
			positionTwentyNinerGirl.x = 100f;
		}
		else
		{
			twentyNinerGuy.enabled = true;
			twentyNinerGirl.enabled = true;
			positionTwentyNinerGuy.x = positionCharacterX;
			positionTwentyNinerGirl.x = positionCharacterX;
		}
		
		twentyNinerGuy.transform.position = positionTwentyNinerGuy;
		twentyNinerGirl.transform.position = positionTwentyNinerGirl;
		
		// The rider group reports only a change, so its first selection is read here.
		CharacterSelected(characterButtons);
		
		// When already connected the cached room list is drawn now; otherwise it is drawn when PUN
		// reports the room list.
		if (PhotonNetwork.connected == false)
		{
			connectPUN();
		}
		else
		{
			DisplayRoomsList();
		}
	}

	void connectPUN()
	{
		
		// Clients only see rooms made with the same game version string, so changing it splits
		// players apart.
		PhotonNetwork.ConnectUsingSettings("0.2");
		// Objects a player instantiated are removed when that player leaves the room.
		PhotonNetwork.autoCleanUpPlayerObjects = true;	
	}

		
	/// <summary>
	/// PUN callback found by its name; renaming it stops the list from refreshing.
	/// </summary>
	void OnReceivedRoomListUpdate()
	{
		DisplayRoomsList();
	}

	void CreateGameButtonClicked()
	{
		GameManager.Instance.setCreateNewRoom(true);
		Application.LoadLevel("SetupMenuCreateGame");
	}
	

	/// <summary>
	/// With no open games this button is the way back to the main menu. Clicks while PUN is not
	/// connected and ready do nothing.
	/// </summary>
	void PlayButtonClicked()
	{
		if (gamesAvailable == true)
		{		
			if (PhotonNetwork.connectedAndReady == true)
			{
				RoomInfo selectedRoomInfo = roomsListAvailable[selectGameGroup.SelectedIndex];
				
				selectedRoomName = selectedRoomInfo.name;
				
				// The room creator must set the LevelName custom property; its value is also the
				// scene StartGame loads.
				selectedLevel = selectedRoomInfo.customProperties["LevelName"].ToString();		
			
				StartGame();
			}
		}
		else //we want to be able to Quit out and go back to the main menu
		{
			Application.LoadLevel("MainMenu");
		}
	}

	void RoomSelected(tk2dUIToggleButtonGroup roomGroup)
	{
	}



	void MainMenuButtonClicked()
	{
		Application.LoadLevel("MainMenu");
	}
	
	void CharacterSelected( tk2dUIToggleButtonGroup riderGroup )
	{
		//this works in similiar fashion to the level selector
		selectedRider = riderGroup.SelectedIndex;
		
		// Cases follow the button order in the rider group; an index outside 0 to 5 keeps the
		// previous rider.
		switch (selectedRider) {
			
		  case 0:
			riderToStart = "Player Relative Controls BC";
     	  	break; //Boy Cruiser
     	case 1:
			riderToStart = "Player Relative Controls GC";
     	  	break; //Girl Cruiser
	
     	  case 2:
			riderToStart = "Player Relative Controls BT";
     	    break; //Boy Tall
     	  case 3:
			riderToStart = "Player Relative Controls GT";
     	    break; //Girl Tall
		
	     	  case 4:
				riderToStart = "Player Relative Controls BTN";
	     	    break; //Boy 29er
	     	  case 5:
				riderToStart = "Player Relative Controls GTN";
	     	    break; //Girl 29er

     	  default:
     	    break;
     	}
		
		//all we have to do is add "_BG" to the end of the skinned mesh rider
		if (hasBigGlove == true)
		{
			//this bool only ever gets set when the player unlocked the big glove. 
			//This takes care of finding the correct script by substituting the correct text strings.
			// Example: index 1 with the big glove gives "Player Relative Controls GC_BG".
			riderToStart = riderToStart + "_BG";
		}
						
	}
	
	/// <summary>
	/// Everything goes to GameManager first, because this menu is destroyed along with its scene
	/// when the level loads.
	/// </summary>
	void StartGame()
	{
		GameManager.Instance.setPlayerDisplayName(displayNameInput.Text);
		
		GameManager.Instance.setRoomToJoin(selectedRoomName);
		GameManager.Instance.setLevel(selectedLevel);			//pass the level to load into the GameManager for use at Join
		GameManager.Instance.setRider(riderToStart);			//pass the rider to load into the GameManager for use at Join
		GameManager.Instance.setSinglePlayer(false);
		
		Application.LoadLevel(selectedLevel);
		
	}
	
	/// <summary>
	/// Rebuilds the join list from PUN's room list. Only rooms with a free slot get a button, and
	/// rooms beyond the number of buttons are ignored.
	/// </summary>
	void DisplayRoomsList()
	{
		roomsList = PhotonNetwork.GetRoomList();
		roomsListAvailable.Clear();
		
		Debug.Log("Rooms in Join Menu: " + roomsList.Length);
	
		//check to see if any games are avaialble
		
		//we want to only see the Open games that have been created by the player
		
		if (roomsList.Length > 0)
		{
			gamesAvailable = true;
			
			//add the correct amount of game select buttons
			for (int i = 0; i < roomsList.Length; i++)
			{		
			
				if (roomsListAvailable.Count < toggleButtonsArray.Length)
				{

					
						
						RoomInfo gameInfo = roomsList[i];
						
						if (gameInfo.playerCount < gameInfo.maxPlayers)
						{
							tk2dUIToggleControl gameToggle = (tk2dUIToggleControl)toggleButtonsArray[roomsListAvailable.Count];
							// A button moved away by an earlier update comes back to the saved x.
							gameToggle.transform.position = new Vector3(toggleButtonPosX, gameToggle.transform.position.y, gameToggle.transform.position.z);
							
							gameToggle.descriptionTextMesh.text = gameInfo.name;
			
				    		gameToggle.descriptionTextMesh.Commit();
				
							roomsListAvailable.Add(gameInfo);
							
						}
			
					}
						
			}
			
	
			//then we make the games uiList visible again
			loadingGamesTextMesh.transform.position = new Vector3(loadingGamePosX - 100, loadingGamePosY, loadingGamePosZ);

			gamesList.transform.position = new Vector3(gamesListPosX, gamesListPosY, gamesListPosZ);
			
		}
		
		//move the rest of the buttons off the screen to the right
		
		if (toggleButtonsArray.Length > roomsListAvailable.Count)
		{
			// Buttons from the count of open rooms onward are shifted out of view.
			for (int i = roomsListAvailable.Count; i < toggleButtonsArray.Length; i ++)
			{
				float posY = toggleButtonsArray[i].transform.position.y;
				float posZ = toggleButtonsArray[i].transform.position.z;
				
				//move the button off the screen to the right
				toggleButtonsArray[i].transform.position = new Vector3(toggleButtonPosX - 100, posY, posZ);
				
			}
		}
		
		//now we need to check if we have any game cards to display
		if (roomsListAvailable.Count < 1)
		{
			// No joinable room: Play falls back to the main menu and the no-games text returns to
			// its saved spot.
			gamesAvailable = false;
			//show a text field telling the user there are no games for them to Join
			
			loadingGamesTextMesh.transform.position = new Vector3(loadingGamePosX - 100, loadingGamePosY, loadingGamePosZ);
			
			noGamesTextMesh.transform.position = new Vector3(noGamesPosX, noGamesPosY, noGamesPosZ);
			
			
		}
		

	}

	void Update()
	{
	}

}
