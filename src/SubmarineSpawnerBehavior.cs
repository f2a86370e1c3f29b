using UnityEngine;
using UnityEngine.Networking;
using System.Collections;

public partial class SubmarineSpawnerBehavior : NetworkBehaviour
{
    /// <summary>
    /// This records that Start subscribed, so OnDisable only removes a handler that was actually
    /// added.
    /// </summary>
    bool isServerOrig;
    public GameObject[] submarinePrefabs;

    void Start()
    {
        if (isServer)//might need to be inside a coroutine with is null check on the networling manager ..?
        {
            isServerOrig = true;
            StartCoroutine(SpawnSubWhenAllPlayersAreReady());

            //subscribe to moveogja to listen for the accelerator event to spawn another sub at the sub's last location
            MoveSubmarine.OnSubmarineDestroyed += RecreateSubmarine;
        }
    }

    void OnDisable()
    {
        if (isServerOrig)
        {
            MoveSubmarine.OnSubmarineDestroyed -= RecreateSubmarine;
        }
    }

    IEnumerator SpawnSubWhenAllPlayersAreReady()
    {
        // The check is made once per frame until the network manager reports every player loaded.
        while (!NetworkManagerBehavior.allPlayersLoadedStableMainScene)
        {
            yield return null;
        }
        SpawnSubmarine(false);
    }

    void SpawnSubmarine(bool useLastKnownPos)
    {
        int index = LobbyManagerBehavior.selectedVesselIndex;

        // The index comes from the lobby. An index at or past the array length logs an error and
        // spawns nothing.
        if (index < submarinePrefabs.Length)
        {
            Debug.Log("Spawning exterior submarine: " + submarinePrefabs[index].name);
            Vector2 spawnPos = transform.position;
            if (useLastKnownPos)
            {
                // A recreated sub appears where the destroyed one was last seen, not at the
                // spawner.
                spawnPos = MoveSubmarine.lastKnownSubPos;
            }

            GameObject item = Instantiate(submarinePrefabs[index], spawnPos, Quaternion.identity) as GameObject;
            NetworkServer.Spawn(item);
        }
        else
        {
            Debug.LogError("SubmarineSpawner failed to spawn submarine because prefab index was out of bounds!!!!!");
        }
    }

    void RecreateSubmarine()
    {
        SpawnSubmarine(true);
        //server only so probably don't need this but its cheap insurance
        StartCoroutine(ResubscribeToSubDestroyedEvent());
    }

    IEnumerator ResubscribeToSubDestroyedEvent()
    {
        yield return null;//wait one frame, maybe not necessary?
        yield return null;

        // The handler is added again two frames after a recreate.
        MoveSubmarine.OnSubmarineDestroyed += RecreateSubmarine;
    }

    private void UNetVersion()
    {
    }

    /// <summary>
    /// There are no sync vars, so nothing is written or read.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        bool result = default(bool);
        return result;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
    }
}
