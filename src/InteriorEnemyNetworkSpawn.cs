using UnityEngine;
using UnityEngine.Networking;

public class InteriorEnemyNetworkSpawn : NetworkBehaviour {

    public bool dontSpawnMe = false;
    public bool randomTimeSpawn = true;
    [Range(0.1f, 10f)]
    public float maxTimeToSpawn = 3f;

    // Use this for initialization
    void Start () {
        Invoke("CheckForSpawn", 0.1f);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Clients and dontSpawnMe instances schedule nothing.
    /// </summary>
    void CheckForSpawn()
    {
        //only let the server spawn inside creatures
        if (isServer && !dontSpawnMe) {
            //have a bit of slop in their spawn timing
            float timeLag = 0f;
            if (randomTimeSpawn) {
                // Float Random.Range is inclusive, so the delay falls anywhere from 0 to
                // maxTimeToSpawn seconds.
                timeLag = Random.Range(0f, maxTimeToSpawn);
            }

            Invoke("SpawnMe", timeLag);
        }
    }
		
    void SpawnMe() {
    }
}
