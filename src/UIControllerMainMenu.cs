/*
 * Sends each main-menu button to its scene. Shows either the login or the logout button by moving
 * the other 100 units up, based on the login status in GameManager.
 */
using UnityEngine;

public class UIControllerMainMenu : MonoBehaviour {

	public tk2dUILayout windowLayout;
	
	private bool _isPlayerLoggedIn;
	public tk2dUIItem logoutButton;
	public tk2dUIItem loginButton;
	
	private Vector3 loginPos;
	private Vector3 logoutPos;
	private Vector3 loginOffPos;
	private Vector3 logoutOffPos;
	
	void Start () {
		// Preferences are loaded before anything else here reads GameManager.
		GameManager.Instance.loadPlayerPrefs();
		loginPos = loginButton.transform.position;
		logoutPos = logoutButton.transform.position;
		logoutOffPos = new Vector3(logoutPos.x,logoutPos.y + 100f,logoutPos.z);
		loginOffPos = new Vector3(loginPos.x,loginPos.y + 100f,loginPos.z);
		if (GameManager.Instance.getLoginStatus()) {
			showLogout();
		} else {
			showLogin();
		}
	}
	
	void showLogin() {
		loginButton.transform.position = loginPos;
		logoutButton.transform.position = logoutOffPos;
	}
	
	void showLogout() {
		loginButton.transform.position = loginOffPos;
		logoutButton.transform.position = logoutPos;
	}
	
	void HowToJoustButtonClicked () {
    	Application.LoadLevel("HowToPlay");
    }
	
	/// <summary>
	/// The create/join flag is stored in GameManager before the matching setup scene loads.
	/// </summary>
	void CreateGameButtonClicked () {
    	GameManager.Instance.setCreateNewRoom(true);
		Application.LoadLevel("SetupMenuCreateGame");
    }
	
	void JoinGameButtonClicked () {
		GameManager.Instance.setCreateNewRoom(false);
		Application.LoadLevel("SetupMenuJoinGame");
    }
    
    void SinglePlayerButtonClicked () {
    	Application.LoadLevel("SetupMenuSinglePlayer");
    }
	
    void LogInButtonClicked () {
    	Application.LoadLevel("LoginMenu");
    }
	
    void ExitButtonClicked () {
    	Application.Quit();
    }
	
	/// <summary>
	/// Each click flips the stored audio setting.
	/// </summary>
	void ToggleAudio() {
		GameManager.Instance.setAudioToggle(!GameManager.Instance.getAudioToggle());
	}
}
