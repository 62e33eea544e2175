using UnityEngine;

/// <summary>
/// Loading this scene grants the big glove, so rider names gain "_BG".
/// </summary>
public class UIControllerUnlockedBigGlove : MonoBehaviour {
	
	public tk2dUILayout windowLayout; // Reference to the UILayout component;

	// Use this for initialization
	void Start () {
		GameManager.Instance.setBigGloveAvailable(true);
	}
	
	void MainMenuButtonClicked()
	{
		Application.LoadLevel("MainMenu");
	}

	
	
}
