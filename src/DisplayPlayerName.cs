using UnityEngine;

public class DisplayPlayerName : MonoBehaviour {

	public GameObject player;
	
    bool isSinglePlayer;
    string _playerDisplayName;
	public bool isAlive;
	
	// Use this for initialization
	void Start () {
	
		isSinglePlayer = GameManager.Instance.getSinglePlayer();
		isAlive = true;
		
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Called over the network so every client shows the same label.
	/// </summary>
	[RPC]
    public void SetName(string playerDisplayName)
    {
        _playerDisplayName = playerDisplayName;
    }
    
     void OnGUI()
     {
         // Labels are drawn only in multiplayer and while the rider is alive.
         if (!isSinglePlayer && isAlive)
         {
			GUIStyle guiStyle = new GUIStyle("label");
			
			guiStyle.alignment = TextAnchor.LowerCenter;
			guiStyle.fontSize = 18;

			if(player!=null){
				if(Camera.main!=null){
				
					Vector3 screenSpace = Camera.main.WorldToScreenPoint(player.transform.position);
					
					
					float offsetHeightFromHead = 0;
					// GUI y counts from the top of the screen, screen points from the bottom.
					float labelY = Screen.height - screenSpace.y + offsetHeightFromHead;
					
					// Centres a 100 pixel wide box on the player's screen x.
					GUI.Label(new Rect(screenSpace.x-50.0f, labelY, 100, 100), "<color=#ffffff><size=18>"+_playerDisplayName+"</size></color>", guiStyle);
				}
			}

			
         }
     }
}
