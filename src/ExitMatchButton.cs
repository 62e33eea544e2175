using UnityEngine;

public class ExitMatchButton : MonoBehaviour
{
	/// <summary>
	/// Both click and press return to the main menu, so one tap may load it twice.
	/// </summary>
	void OnClick()
	{
		
		Debug.Log("clicked exit");
		
		Application.LoadLevel("MainMenu");
		
	}
	
	void OnPress()
	{
		
		Debug.Log("pressed exit");
		
		Application.LoadLevel("MainMenu");
		
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
}
