using UnityEngine;

public class UIControllerHowToPlayMenu : MonoBehaviour {

	public tk2dUILayout windowLayout;
	
	void MainMenuButtonClicked () {
    	Application.LoadLevel("MainMenu");
    }
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
