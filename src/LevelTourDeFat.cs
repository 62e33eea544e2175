using UnityEngine;

public class LevelTourDeFat : MonoBehaviour
{
	//Stores the available spawnpoints
	public GameObject[] spawnPoints;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	    
	}

	
	
}
