/*
 * Shows one of three sections (login form, logout, waiting) by moving the other two 100 units up,
 * away from the places captured in Start. The login buttons switch to waiting and call the service
 * helper. They then show the result in errorMesh and record the login status in GameManager, and a
 * success loads the main menu.
 */
using UnityEngine;

public class UIControllerLoginMenu : MonoBehaviour {

	public tk2dUILayout windowLayout;
	
	public tk2dUITextInput usernameInput;
	public tk2dUITextInput passwordInput;
	
	private string username = "username";
	private string password = "password";
	
	public GameObject loginSection;
	public GameObject logoutSection;
	public GameObject waitingSection;
	private Vector3 loginPos;
	private Vector3 logoutPos;
	private Vector3 waitingPos;
	private Vector3 loginOffPos;
	private Vector3 logoutOffPos;
	private Vector3 waitingOffPos;
	public tk2dTextMesh errorMesh;
	
	private bool _isPlayerLoggedIn;
	
	// Use this for initialization
	void Start () {
		// The visible positions are read once here so each show method can restore them, which
		// means the sections must start in their visible places.
		loginPos = loginSection.transform.position;
		logoutPos = logoutSection.transform.position;
		waitingPos = waitingSection.transform.position;
		logoutOffPos = new Vector3(logoutPos.x,logoutPos.y + 100f,logoutPos.z);
		loginOffPos = new Vector3(loginPos.x,loginPos.y + 100f,loginPos.z);
		waitingOffPos = new Vector3(waitingPos.x,waitingPos.y + 100f,waitingPos.z);
		errorMesh.text = "Enter your ZenvoNia credentials:";
		errorMesh.Commit();
		if (GameManager.Instance.getLoginStatus()) {
			showLogout();
		} else {
			showLogin();
		}
	}
	
	/// <summary>
	/// Unlike the other show methods, this one also clears the stored login status.
	/// </summary>
	void showLogin() {
		//hide logout section, show login section
		GameManager.Instance.setLoginStatus(false);
		loginSection.transform.position = loginPos;
		logoutSection.transform.position = logoutOffPos;
		waitingSection.transform.position = waitingOffPos;
	}
	
	void showWaiting() {
		//hide login section, show waiting section
		loginSection.transform.position = loginOffPos;
		logoutSection.transform.position = logoutOffPos;
		waitingSection.transform.position = waitingPos;		
	}
	
	void showLogout() {
		//show logout section, hide login section
		loginSection.transform.position = loginOffPos;
		logoutSection.transform.position = logoutPos;
		waitingSection.transform.position = waitingOffPos;
	}
	
	void LogoutButtonClicked() {
		showWaiting();
		PRITEVIOServiceHelper helper = new PRITEVIOServiceHelper();
		helper.LogOff();	
		errorMesh.text = "Enter your ZenvoNia credentials:";	
		errorMesh.Commit();
		showLogin();
	}
	
	void LogInFacebookButtonClicked() {
		showWaiting();
		PRITEVIOServiceHelper helper = new PRITEVIOServiceHelper();
		helper.LogInFacebook();
		// The handler runs when the helper raises its completion event, and its Success flag picks
		// both the message and the stored login status.
		helper.FacebookLoginComplete+=HandleFacebookLoginComplete;
	}
	
	void HandleFacebookLoginComplete(object sender, FacebookLoginCompleteEventArgs e) {
		if (e.Success) {
			errorMesh.text = "You are logged in with Facebook.";	
			errorMesh.Commit();
		} else {
			errorMesh.text = e.Message;	
			errorMesh.Commit();			
		}
		GameManager.Instance.setLoginStatus(e.Success);
		if (e.Success) {
			showLogout();
			Application.LoadLevel("MainMenu");
		} else {
			showLogin();
		}
	}
	
	void LogInZenvoNiaButtonClicked() {
		showWaiting();
		username = usernameInput.Text;
		password = passwordInput.Text;
		PRITEVIOServiceHelper helper = new PRITEVIOServiceHelper();
		// LogIn returns an error message, where null or empty means success; the same test sets
		// the stored status below.
		string result = helper.LogIn(username,password);
		if (result!=null && result!=string.Empty) {
			errorMesh.text = result;	
			errorMesh.Commit();		
			showLogin();
		} else {
			errorMesh.text = "You are logged in to ZenvoNia.";	
			errorMesh.Commit();			
			showLogout();
			Application.LoadLevel("MainMenu");
		}
		GameManager.Instance.setLoginStatus(string.IsNullOrEmpty(result));
	}
	
	void MainMenuButtonClicked () {
		// Preferences are saved before the scene changes.
		GameManager.Instance.savePlayerPrefs();
    	Application.LoadLevel("MainMenu");
    }
}
