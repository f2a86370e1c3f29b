/*
 * On the server only, instantiates every prefab in objectsToSpawn at this object's position and
 * rotation, spawns each on the network, then destroys this networked object after timeToDie
 * seconds.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class SpawnNetworkedObjects : NetworkBehaviour
{
    public GameObject[] objectsToSpawn;
    public float timeToDie = 5f;

    // Use this for initialization
    void Start()
    {
        if (isServer)
        {
            foreach (GameObject obj in objectsToSpawn)
            {
                GameObject spawnThis = Instantiate(obj);
                spawnThis.transform.position = transform.position;
                spawnThis.transform.rotation = transform.rotation;
                NetworkServer.Spawn(spawnThis);
            }

            Invoke("Die",timeToDie);
        }
    }

    private void Die()
    {
        NetworkServer.Destroy(gameObject);
    }
}
