using UnityEngine;

/// <summary>
/// Chooses where its bot rides: every frame the nearest rider, or for a couple of seconds after
/// UnstickBot a random point nearby.
/// </summary>
public class BotAI : MonoBehaviour {

	public float unstickDuration = 2.0f;
	public float unstickRadius = 10.0f;

	private BotController botController;
	private float unstickExpire;

	void Start () {
		botController = GetComponent<BotController>();
	}

	void Update () {
		if (Time.time < unstickExpire) {
			return;
		}
		GameObject nearestRider = null;
		float nearestDistance = float.MaxValue;
		foreach (GameObject rider in GameObject.FindGameObjectsWithTag("Player")) {
			float distance = Vector3.Distance(transform.position, rider.transform.position);
			if (distance < nearestDistance) {
				nearestRider = rider;
				nearestDistance = distance;
			}
		}
		if (nearestRider != null) {
			botController.destination = nearestRider.transform.position;
		}
	}

	public void UnstickBot () {
		Vector3 offset = Random.insideUnitSphere * unstickRadius;
		offset.y = 0;
		botController.destination = transform.position + offset;
		unstickExpire = Time.time + unstickDuration;
	}
}
