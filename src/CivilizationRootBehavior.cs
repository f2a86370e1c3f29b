using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Pathfinding;

/*
 * 
 * THIS SCRIPT IS SET UP TO RUN ON A CIVILIZATION PREFAB ROOT GAMEOBJECT!
 * 
 */

public partial class CivilizationRootBehavior : MonoBehaviour {

    [SerializeField]
    [Header("Properties to watch for debugging")]

    /*These are to handle the records of spawned objects and other stuff connected to the Civilization logic*/
    private CivilizationRigger[ ] foundRiggers;
    [SerializeField]
    private bool isServerOrig;

    public Vector3 SpawnOffset;
    private List<GameObject> spawnedObjs = new List<GameObject>();

    // Use this for initialization
    void Start()
    {
        // Only the server spawns and destroys civilization objects.
        isServerOrig = NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer;

        /*Only server allowed to spawn/destroy objects and run civilization rigger logic behavior stuff*/
        if (isServerOrig)
        {
            StartCoroutine( SpawnCivilizationObjects() );
            // Subscribed only on the server. OnDisable unsubscribes under the same condition so no
            // handler is left on the static event.
            NetworkManagerBehavior.LeaveCave += DestroyAllCivilizationObjects;
        }
        // Every peer, not just the server, marks the cave ready two frames in.
        StartCoroutine(SetCaveIsReady());

        /*Call function to set myLocalPlayer to loaded server info*/
        StartCoroutine( SetLoadedCave() );
    }

    void OnDisable()
    {
        CancelInvoke();
        StopAllCoroutines();
        if (isServerOrig)
        {
            NetworkManagerBehavior.LeaveCave -= DestroyAllCivilizationObjects;
        }
    }

    /*This is for clients to be able to talk to server and set it up with their player info once they load into level*/
    IEnumerator SetLoadedCave()
    {
        // Waits three frames, then until player networking exists, before reporting the loaded
        // cave.
        yield return 0;
        yield return 0;
        yield return 0;

        while (NetworkManagerBehavior.myPlayerNetworking == null)
            yield return 0;

        NetworkManagerBehavior.myPlayerNetworking.CallCmdLoadedCave(NetworkManagerBehavior.myLocalPlayer);
    }

    IEnumerator SpawnCivilizationObjects()
    {
        /*Need to wait for the objects to be active before attempting to call GetComponentsInChildren*/
        yield return 0;

        foundRiggers = gameObject.GetComponentsInChildren<CivilizationRigger>();
        if (foundRiggers != null && foundRiggers.Length > 0)
        {

            foreach (CivilizationRigger cRig in foundRiggers)
            {
				/*Spawns the objects*/
                if(cRig.myPrefab != null)
                {
                    // Spawned at the rigger's position with no rotation, then handed to the
                    // server-side network spawn.
                    GameObject tempSpawned = Instantiate(cRig.myPrefab, cRig.transform.position, Quaternion.identity);

                    NetworkManagerBehavior.myPlayerNetworking.CallCmdSERVERONLYSpawnInstantiatedObject(tempSpawned);

                    // Recorded so DestroyAllCivilizationObjects can clean up on LeaveCave.
                    spawnedObjs.Add(tempSpawned);
                }
            }
        }
    }

    IEnumerator SetCaveIsReady()
    {
        yield return 0;
        yield return 0;
        SubmarineHatchBehavior.caveIsReady = true;
    }

    void DestroyAllCivilizationObjects()
    {
        if (spawnedObjs.Count > 0)
        {
            foreach (GameObject obj in spawnedObjs)
            {
                // Entries already destroyed elsewhere are skipped.
                if (obj != null)
                {
                    // Objects flagged dontDelete survive the cleanup.
                    if (obj.GetComponent<DontDeleteOnCaveCleanup>() != null && obj.GetComponent<DontDeleteOnCaveCleanup>().dontDelete)
                    {
                        continue;
                    }

                    // Removal goes through the networking command rather than a local Destroy.
                    NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestDestroyObject(obj);
                }
            }
        }
    }
}
