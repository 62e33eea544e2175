// Stand-in for the mobile Joystick of the engine's standard assets: the host sets position and
// tapCount as touch input.
using UnityEngine;

public class Joystick : MonoBehaviour {
	public Vector2 position;
	public int tapCount;

	public void Disable () {
		enabled = false;
		gameObject.SetActive(false);
	}
}
