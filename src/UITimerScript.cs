/*
 * Shows a countdown that drops by one each second and loads MissedRound once it reaches zero.
 */
using UnityEngine;	

public class UITimerScript : MonoBehaviour
{
	
	private static tk2dTextMesh textMesh;
	public float timeRemaining = 30;
	// Use this for initialization
	void Start ()
	{
		// The first decrement comes one second after Start, so the default 30 reaches 0 after
		// about 30 seconds.
		InvokeRepeating("decreaseTimeRemaining", 1f, 1f);
		textMesh = GetComponent<tk2dTextMesh>();
	}
	// Update is called once per frame
	void Update ()
	{
		if(timeRemaining <= 0.0)
		{
		Application.LoadLevel("MissedRound");
		
		}
		
		textMesh.text =  string.Format("Time Remaining: {0} ", timeRemaining);
		textMesh.Commit();
	}
	
	private void decreaseTimeRemaining()
	{
		timeRemaining--;
		
	}
}
