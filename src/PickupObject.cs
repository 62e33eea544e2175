/*
 * Marks a pickup as collected and plays its effect; NetworkLevel.Update later destroys any pickup
 * whose pickedUp flag is set. In single player a local sound prefab is chosen by PickupType, while
 * in multiplayer the effect goes through FXManager's PhotonView.
 */
using UnityEngine;

public class PickupObject : MonoBehaviour
{
    public string PickupType;
    public GameObject mySpawner;
    private FXManager fxManager;

    public GameObject SpringSound;
    public GameObject BottleSound;
    public GameObject RocketSound;

    public bool pickedUp;

    private bool isSinglePlayer;
    
    void Start()
    {

        fxManager = FindObjectOfType(typeof(FXManager)) as FXManager;
        isSinglePlayer = GameManager.Instance.getSinglePlayer();

        pickedUp = false;
    }

    public void CollectMe()
    {

        Debug.Log("Picked up " + PickupType);
        if (isSinglePlayer) {
            this.pickedUp = true;

            // Only the exact strings Spring, Bottle and Rocket play a sound; a pickup with any
            // other type is still marked as picked up.
            switch(PickupType) {
                case "Spring":
                    Instantiate(SpringSound, transform.position, Quaternion.identity);
                    break;
                case "Bottle":
                    Instantiate(BottleSound, transform.position, Quaternion.identity);
                    break;
                case "Rocket":
                    Instantiate(RocketSound, transform.position, Quaternion.identity);
                    break;
            }
            

        } else {
		    Debug.Log("Players in room" + PhotonNetwork.playerList.Length );
            
            // The effect is broadcast through FXManager's view, unbuffered, so every client in the
            // room plays it once and a later joiner does not replay it.
            fxManager.GetComponent<PhotonView>().RPC("PickupFX", PhotonTargets.All, this.transform.position, PickupType);

		    // Set after the RPC is sent; the flag is a plain field on this client's copy.
		    this.pickedUp = true;
        }
	
    }

    void Update()
    {
    }
}
