using UnityEngine;

/// <summary>
/// Opening this scene alone grants the 29er bikes; nothing here revokes it.
/// </summary>
public class UIControllerTwentyNinerUnlocked : MonoBehaviour {
	
	public tk2dUILayout windowLayout; // Reference to the UILayout component;

	// Use this for initialization
	void Start () {
		
		//if the player has arrived here, they have the QR Code, and may now access the 29er bikes
		GameManager.Instance.setTwentyNinerAvailable(true);
		
	}
	
	void MainMenuButtonClicked()
	{
		Application.LoadLevel("MainMenu");
	}

	
	
}
