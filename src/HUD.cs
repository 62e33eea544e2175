using UnityEngine;

public class HUD : MonoBehaviour
{
	public tk2dTextMesh upperLeftMesh;
	public tk2dTextMesh upperRightMesh;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	public void setUpperLeftMesh(string textToWrite) {
		upperLeftMesh.text = textToWrite;
		upperLeftMesh.Commit();
	}
	
	public void setUpperRightMesh(string textToWrite) {
		upperRightMesh.text = textToWrite;
		upperRightMesh.Commit();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

}
