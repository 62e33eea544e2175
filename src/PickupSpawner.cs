/*
 * Places one pickup on this spawner's Cube child in single player, called from NetworkLevel.Update
 * with an index into pickupsList.
 */
using UnityEngine;
using System.Collections.Generic;

public class PickupSpawner : MonoBehaviour
{

    private bool isSinglePlayer;

    /// <summary>
    /// Keeps the same order as NetworkLevel's list, so the caller's index means the same pickup
    /// here.
    /// </summary>
    List<string> pickupsList = new List<string>();

    public bool hasPickupSpawned;

    public GameObject pickupObj;

    int timeUntilSpawn = 10;

    private float spawnWaitExpire;
    
    void Start()
    {
        pickupsList.Add("PickupBottle");
        pickupsList.Add("PickupRocket");
        pickupsList.Add("PickupSpring");
        isSinglePlayer = GameManager.Instance.getSinglePlayer();
    }

    void Awake()
    {
    }

    public void SpawnPickup(int pickupInt)
    {
        float radius = 0.5f;

        Vector3 position = this.transform.Find("Cube").transform.position;
        Quaternion rotation = Quaternion.identity;

        // Any collider within 0.5 units, including an uncollected pickup, blocks a new spawn.
        if (Physics.CheckSphere(position, radius))
        {
            Debug.Log("already a spanwer");
        } else {
            pickupObj = Instantiate(Resources.Load(pickupsList[pickupInt]), position, rotation) as GameObject;
        }
    }
    

    void Update() {
    }
}
