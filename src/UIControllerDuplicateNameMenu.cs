/*
 * Stores a newly typed room name in GameManager and reloads the level GameManager already holds;
 * the main-menu button just returns.
 */
using UnityEngine;

public class UIControllerDuplicateNameMenu : MonoBehaviour {

	public tk2dUILayout windowLayout;
	public tk2dUITextInput gameNameInput;	
	private int roundsToStart;
	
	void PlayButtonClicked () {
		StartGame();
    }
    
    void MainMenuButtonClicked () {
    	Application.LoadLevel("MainMenu");
    }
    
    void StartGame() {
    	string gameName = gameNameInput.Text;
		GameManager.Instance.setRoomToCreate(gameName);
		
		Debug.Log("Set gameToCreate to "+gameName);
		Application.LoadLevel(GameManager.Instance.getLevel());
    }	
	
	// Use this for initialization
	void Start () {
		
	}
}
