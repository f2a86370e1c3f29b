/*
 * On the server, instantiates each listed prefab at this object's position and rotation and passes
 * it to CallCmdSpawnObject, then destroys itself after timeToDie seconds. On clients it does
 * nothing.
 */
using UnityEngine;

public partial class BasicSpawnNetworkedObjects : MonoBehaviour
{
    public GameObject[] objectsToSpawn;
    public float timeToDie = 5.0f;

    private void Start()
    {
        if (NetworkManagerBehavior.myPlayerNetworking.isServer)
        {
            foreach (GameObject thing in objectsToSpawn)
            {
                GameObject obj = Instantiate(thing);
                obj.transform.position = transform.position;
                obj.transform.rotation = transform.rotation;

                NetworkManagerBehavior.myPlayerNetworking.CallCmdSpawnObject(obj);
            }

            Invoke("Die", timeToDie);
        }
    }

    void Die()
    {
        Destroy(gameObject);
    }
}
