using UnityEngine;

/// <summary>
/// Loading this scene alone switches turbo speed on; nothing here clears it.
/// </summary>
public class UIControllerUnlockedTurbo : MonoBehaviour {
	
	public tk2dUILayout windowLayout; // Reference to the UILayout component;

	// Use this for initialization
	void Start () {
		GameManager.Instance.setTurboSpeedAvailable(true);
	}
	
	void MainMenuButtonClicked()
	{
		Application.LoadLevel("MainMenu");
	}

	
	
}
