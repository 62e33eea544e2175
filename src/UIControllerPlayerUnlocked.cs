/*
 * Marks the tall bike as available in GameManager as soon as the scene starts, and returns to the
 * main menu on click.
 */
using UnityEngine;

public class UIControllerPlayerUnlocked : MonoBehaviour {
	
	public tk2dUILayout windowLayout;
	
	// Use this for initialization
	void Start () {
		GameManager.Instance.setTallBikeAvailable(true);
	}
	
	void MainMenuButtonClicked () {
    	Application.LoadLevel("MainMenu");
    }	
}
