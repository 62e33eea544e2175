using System;
using UnityEngine;

public class UIControllerSetupMenuSinglePlayer : MonoBehaviour
{

    public tk2dUILayout windowLayout; // Reference to the UILayout component;
	
	int windowWidth = Screen.width / 2;
	int windowHeight = Screen.height / 2;

	bool _isPlayerLoggedIn = false;

	int selectedLevel;    //for selected name of the levelToLoad
	int selectedRider;    //for selected name of the riderPhysics script so we know which mesh to load for the rider
	int selectedBots;		//for selected amount of bots
	
	string levelToStart = "LevelOldBelgium";     //passed by the PlayButton into the GameManager for use when the level loads
	string riderToStart;    //passed by the PlayButton into the GameManager for use when the level loads
	
	int botsToStart;
	
	bool tallBikesAvailable;
	
	bool twentyNinersAvailable;
	
	bool hasBigGlove;
	
    public tk2dUIToggleButtonGroup characterButtons;
	public tk2dUIToggleButton tallBikeGirl;
	public tk2dUIToggleButton tallBikeGuy;
	public tk2dUIToggleButton twentyNinerGirl;
	public tk2dUIToggleButton twentyNinerGuy;
	
	/// <summary>
	/// Same unlock handling as the join menu: locked bike pairs are disabled and parked at x = 100,
	/// unlocked ones share the tall bike guy's x.
	/// </summary>
	void Start()
	{
		
		//determine which playable characters are available
		tallBikesAvailable = GameManager.Instance.getTallBikeAvailable();
		twentyNinersAvailable = GameManager.Instance.getTwentyNinerAvailable();
		hasBigGlove = GameManager.Instance.getBigGloveAvailable();
		
		
		Vector3 positionTallBikeGuy = tallBikeGuy.transform.position;
		Vector3 positionTallBikeGirl = tallBikeGirl.transform.position;
		Vector3 positionTwentyNinerGuy = twentyNinerGuy.transform.position;
		Vector3 positionTwentyNinerGirl = twentyNinerGirl.transform.position;

		float positionCharacterX = tallBikeGuy.transform.position.x;
		
		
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
	
	}

	void PlayButtonClicked()
	{
					StartGame();
			
	}
	void MainMenuButtonClicked()
	{
		Application.LoadLevel("MainMenu");
	}
	
	/// <summary>
	/// Index 0 means one bot, so a group of n buttons offers 1 to n bots. If nothing is picked
	/// botsToStart stays 0.
	/// </summary>
	void BotsSelected(tk2dUIToggleButtonGroup botsGroup)
	{
		selectedBots = botsGroup.SelectedIndex;
		
		
		//this works in similiar fashion to the level selector, because the bot slection is just an offset
		botsToStart = selectedBots + 1;
		
		Debug.Log("selected " + botsToStart + " bots");
		
	}

	
	void LevelSelected(tk2dUIToggleButtonGroup levelGroup)
	{
		selectedLevel = levelGroup.SelectedIndex;
		
		// Cases follow the button order in the level group; any other index falls back to
		// LevelOldBelgium, which is also the scene name loaded.
		switch (selectedLevel) {
			
		  case 0:
		    levelToStart = "LevelOldBelgium";
		    break;
		  case 1:
		    levelToStart = "LevelNewBelgium";
		    break;
		  case 2:
		    levelToStart = "LevelThunderdome";
		    break;

		  default:
		    levelToStart = "LevelOldBelgium";
		    break;
		}
		
	}
	
	void CharacterSelected(tk2dUIToggleButtonGroup riderGroup)
	{
		
		selectedRider = riderGroup.SelectedIndex;
		
		// Indices and names match the join menu's rider switch; keep both in step.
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
			riderToStart = riderToStart + "_BG";
		}
		
	}
	
	/// <summary>
	/// Values go to GameManager before LoadLevel because this menu is destroyed with its scene;
	/// levelToStart doubles as the scene name.
	/// </summary>
	void StartGame()
	{
		GameManager.Instance.setLevel(levelToStart);			//pass the level to load into the GameManager for use at Join
		GameManager.Instance.setRider(riderToStart);			//pass the rider to load into the GameManager for use at Join
		GameManager.Instance.setSinglePlayer(true);			//toggle the single player bool so the game knows to start immedietly
		GameManager.Instance.setNumberBots(botsToStart);		//give the game the value of how many Bots we wanted to start
		
		Application.LoadLevel(levelToStart);
			

	}
	
	void Update()
	{
	}
	
}
