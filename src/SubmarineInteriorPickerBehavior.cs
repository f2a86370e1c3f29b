/*
 * Runs when the interior scene starts. Each peer waits 100 frames, then reports through its player
 * networking object that it has loaded. On the server, it starts NetworkManagerBehavior's load
 * check, then one frame later spawns one networked prefab for every interior rigger marked to
 * spawn. The server then sets a synced flag, and on each peer, receiving the flag destroys the
 * player boundaries object so players can move through the submarine.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Runtime.InteropServices;

/// <summary>
/// Channel 3 matches GetNetworkChannel, so synced-variable updates travel on it, at most every 0.1
/// s.
/// </summary>
[NetworkSettings(channel = 3, sendInterval = 0.1f)]
public class SubmarineInteriorPickerBehavior : NetworkBehaviour
{
    /// <summary>
    /// Uses dirty bit 1. When a client receives true, it destroys the boundaries through
    /// SetSpawnedAllInteriorObjects.
    /// </summary>
    [SyncVar(hook = "SetSpawnedAllInteriorObjects")]public bool spawnedAllInteriorObjects;//it will sync the value to change hte sub spawner

    void Awake()
    {
        // Registered in Awake, so other scripts can reach this instance before any Start runs.
        GameControllerBehavior.subInteriorPickerBehavior = this;
    }

    void Start()
    {
        Debug.Log("SubmarineInteriorPickerBehavior ran start");
        // Runs on every peer, including the host.
        StartCoroutine(SetMyPlayerLoadedScene());//reason this one is a courutine is beacuse we need the networkmanagerbehavior object to sync over the network before it can access this script's references
        // Only the host's player networking object reports isServer. If the object is not set yet,
        // this peer takes the non-server branch and nothing is spawned.
        if (NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer)
        {
            NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().StartCheckAllPlayersLoadedStableMainScene();
            StartCoroutine(ActivateSubInteriorWhenAllPlayersAreReady());

            Debug.Log("SubmarineInteriorPickerBehavior began Networkmanager routine to check all players loaded stable main scene.");
        }
        else
        {
            Debug.Log("SubmarineInteriorPickerBehavior states that it is not the server");
        }
    }

    IEnumerator SetMyPlayerLoadedScene()
    {
        // Counts 100 rendered frames, not a fixed time. myPlayerNetworking must be set by the end,
        // or the command call fails.
        int counter = 0;
        while (counter < 100)
        {
            counter++;
            yield return null;
        }
        NetworkManagerBehavior.myPlayerNetworking.CallCmdSetLoadedStableMainScene();
    }

    IEnumerator ActivateSubInteriorWhenAllPlayersAreReady()
    {
        // Waits a single frame before spawning. It does not check that players have loaded.
        yield return null;
        SpawnAllNetworkedInteriorObjects();
        
        Debug.Log("Spawning all networked interior objects now!");
    }

    /// <summary>
    /// Destroys the boundaries the same way DestroyPlayerBoundaries does. The index argument is not
    /// read.
    /// </summary>
    [ClientRpc]
    public void RpcActivateSubmarineInterior(int index)
    {
        //Destroy the Player Boundaries object so players may move around the submarine
        if (GameControllerBehavior.PlayerBoundariesObject != null)
        {
            Destroy(GameControllerBehavior.PlayerBoundariesObject);
            Debug.Log("Destroyed player boundaries object.");
        }
        else
        {
            Debug.LogError("Failed to destroy player boundaries object because reference was null!");
        }
    }

    //if called by irisBehavior, sets the item as done,
    //and if called because the value changed, it listens to all players to sync to this, and then it
    //sets the item locally, all this to asynchornously communicate that everyone has had time to catch up  before progress is made
    void SetSpawnedAllInteriorObjects(bool done)
    {
        // On the host, the setter reaches this hook with syncVarHookGuard set, so it does not
        // loop. On a client it just stores the value. A false value changes nothing else.
        NetworkspawnedAllInteriorObjects = done;
        if (done)
        {
            DestroyPlayerBoundaries();
        }
    }

    void DestroyPlayerBoundaries()
    {
        if (GameControllerBehavior.PlayerBoundariesObject != null)
        {
            Destroy(GameControllerBehavior.PlayerBoundariesObject);
            Debug.Log("Destroyed player boundaries object.");
        }
        else
        {
            Debug.LogError("Failed to destroy player boundaries object because reference was null!");
        }
    }

    void SpawnAllNetworkedInteriorObjects()
    {
        // Requires subInteriorRoot to be set and to carry SubInteriorRootBehavior. Each marked
        // rigger spawns its prefab at its own position and rotation, with no parent, so
        // NetworkServer.Spawn can replicate it at the root of the scene.
        SubInteriorRigger[] spawnMyPrefabRiggers = GameControllerBehavior.subInteriorRoot.GetComponent<SubInteriorRootBehavior>().allSubRiggers;

        //check script on each prefab for active primary objs to return 
        foreach (SubInteriorRigger spawnMyPrefabRigger in spawnMyPrefabRiggers)
        {
            //spawn all network objects tagged on these subscripts
            if (spawnMyPrefabRigger.spawnMyPrefab)
            {
                GameObject prefab = Instantiate(spawnMyPrefabRigger.myPrefab, spawnMyPrefabRigger.transform.position, spawnMyPrefabRigger.transform.rotation, null);
                NetworkServer.Spawn(prefab);
            }
        }
        // Spawning finishes before the flag is set, so clients see the flag only after the spawn
        // messages.
        NetworkspawnedAllInteriorObjects = true;
        // A dedicated server has no local client, so the setter skips the hook. This direct call
        // destroys the server's own copy.
        DestroyPlayerBoundaries();
    }

    private void UNetVersion()
    {
    }

    public bool NetworkspawnedAllInteriorObjects
    {
        get
        {
            return this.spawnedAllInteriorObjects;
        }
        [param: In]
        set
        {
            bool b_value = value;
            ref bool spawnedAllIntObjRef = ref this.spawnedAllInteriorObjects;
            uint num = 1;
            // Same guard as the hook: with a local client active, the setter runs the hook for the
            // host once, then SetSyncVar marks bit 1.
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                this.SetSpawnedAllInteriorObjects(value);
                base.syncVarHookGuard = false;
            }
            base.SetSyncVar<bool>(b_value, ref spawnedAllIntObjRef, num);
        }
    }

    /// <summary>
    /// The receiving side of the RPC. It reads the packed index and calls the method, and logs an
    /// error instead when no client is active.
    /// </summary>
    protected static void InvokeRpcRpcActivateSubmarineInterior(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcActivateSubmarineInterior called on server.");
        }
        else
        {
            ((SubmarineInteriorPickerBehavior)obj).RpcActivateSubmarineInterior((int)reader.ReadPackedUInt32());
        }
    }

    /// <summary>
    /// The server-only sender. It writes two short header values, the RPC id, this object's netId
    /// and the packed index, then sends on channel 0, not the channel 3 used for variable sync.
    /// </summary>
    public void CallRpcActivateSubmarineInterior(int index)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcActivateSubmarineInterior called on client.");
        }
        else
        {
            NetworkWriter writer = new NetworkWriter();
            writer.Write((short)0);
            writer.Write((short)2);
            writer.WritePackedUInt32((uint)kRpcRpcActivateSubmarineInterior);
            writer.Write(GetComponent<NetworkIdentity>().netId);
            writer.WritePackedUInt32((uint)index);
            SendRPCInternal(writer, 0, "RpcActivateSubmarineInterior");
        }
    }

    /// <summary>
    /// The static constructor registers the RPC id with its invoker, so incoming RPC messages
    /// carrying that id reach InvokeRpcRpcActivateSubmarineInterior.
    /// </summary>
    static SubmarineInteriorPickerBehavior()
    {
        kRpcRpcActivateSubmarineInterior = 667166615;
        NetworkBehaviour.RegisterRpcDelegate(typeof(SubmarineInteriorPickerBehavior), kRpcRpcActivateSubmarineInterior, new NetworkBehaviour.CmdDelegate(SubmarineInteriorPickerBehavior.InvokeRpcRpcActivateSubmarineInterior));
        NetworkCRC.RegisterBehaviour("SubmarineInteriorPickerBehavior", 3);
    }

    public override int GetNetworkChannel()
    {
        return 3;
    }

    private static int kRpcRpcActivateSubmarineInterior;

    /// <summary>
    /// A full write sends just the flag. A delta write sends the mask, then the flag if bit 1 is
    /// set. If the bit is clear, only the mask goes out and the method returns false.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        bool result;
        if (forceAll)
        {

            writer.Write(this.spawnedAllInteriorObjects);
            result = true;
        }
        else
        {
            bool flag = false;
            if ((base.syncVarDirtyBits & 1U) != 0U)
            {
                if (!flag)
                {
                    writer.WritePackedUInt32(base.syncVarDirtyBits);
                    flag = true;
                }
                writer.Write(this.spawnedAllInteriorObjects);
            }
            if (!flag)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
            }
            result = flag;
        }
        return result;
    }

    /// <summary>
    /// Initial state sets the field without the hook, so a late joiner does not destroy boundaries
    /// from this path. Deltas go through the hook.
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            this.spawnedAllInteriorObjects = reader.ReadBoolean();
            return;
        }
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            this.SetSpawnedAllInteriorObjects(reader.ReadBoolean());
        }
    }
}
