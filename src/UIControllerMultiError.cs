/*
 * Returns to the main menu when its button is clicked.
 */
using UnityEngine;

public class UIControllerMultiError : MonoBehaviour {

	public tk2dUILayout windowLayout;
	
	private bool _isPlayerLoggedIn;
	
	void MainMenuButtonClicked () {
    	Application.LoadLevel("MainMenu");
    }	
}
