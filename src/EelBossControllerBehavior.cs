/*
 * Spawns the eel boss worm on the server and lets a second eel use a different head. CreateWorm
 * runs only on the server: it creates the worm, links it back to this controller, spawns it on the
 * network and records its health. If eelID is not 1, it then tells clients to switch to the second
 * head. UseEelHead2 must run before CreateWorm for the switch to happen.
 */
using UnityEngine.Networking;
using UnityEngine;

public class EelBossControllerBehavior : WormControllerBehavior
{
    [Header("For Debugging")]
    public int eelID = 1;

    public override void CreateWorm(Vector2 position)
    {
        if (NetworkManagerBehavior.myPlayerNetworking.isServer)
        {
            // Setting these flags before the spawn marks the worm as present and blocks a second
            // spawn.
            wormSpawned = true;
            canSpawnWorm = false;
            myWorm = Instantiate(wormPrefab, position, Quaternion.identity);
            WormBehavior myWormScript = myWorm.GetComponent<WormBehavior>();
            myWormScript.myWormController = this;
            NetworkServer.Spawn(myWorm);
            recentlyDeletedWorm = false;
            myWormHealth = myWorm.GetComponent<ExteriorEnemyHealth>();
            // A wormHealth of -1 means no override. The spawned worm's own health then becomes
            // maxWormHealth. Any other value replaces the worm's health.
            if (wormHealth != -1)
            {
                myWormHealth.Networkhealth = wormHealth;
            } else
            {
                maxWormHealth = myWormHealth.health;
            }

            if (eelID != 1)
            {
                CallRpcSetEelHeadSprite2();
            }
        }
    }

    public void UseEelHead2()
    {
        // Only changes the ID. The head is switched later, when CreateWorm sees eelID is not 1.
        eelID = 2;
    }

    [ClientRpc]
    void RpcSetEelHeadSprite2()
    {
        // Looks up the animation behavior on myWorm and does nothing if that behavior is missing.
        EelBossAnimationBehavior animationBehavior = myWorm.GetComponent<EelBossAnimationBehavior>();
        if(animationBehavior != null)
        {
            animationBehavior.UseHead2();
        }
    }

    /// <summary>
    /// Client-side receiver: calls RpcSetEelHeadSprite2 on this instance. It has no arguments to
    /// read.
    /// </summary>
    protected static void InvokeRpcRpcSetEelHeadSprite2(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcSetEelHeadSprite2 called on server.");
            return;
        }
        ((EelBossControllerBehavior)obj).RpcSetEelHeadSprite2();
    }

    public void CallRpcSetEelHeadSprite2()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcSetEelHeadSprite2 called on client.");
            return;
        }
        // The header is two shorts, then the packed RPC id and this object's network id. No
        // argument follows.
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)((ushort)2));
        networkWriter.WritePackedUInt32((uint)kRpcRpcSetEelHeadSprite2);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(networkWriter, 0, "RpcSetEelHeadSprite2");
    }

    /// <summary>
    /// Links kRpcRpcSetEelHeadSprite2 to its receiver so clients can route the message.
    /// </summary>
    static EelBossControllerBehavior()
    {
        kRpcRpcSetEelHeadSprite2 = 1316497213;
        NetworkBehaviour.RegisterRpcDelegate(typeof(EelBossControllerBehavior), kRpcRpcSetEelHeadSprite2, InvokeRpcRpcSetEelHeadSprite2);
        NetworkCRC.RegisterBehaviour("EelBossControllerBehavior", 0);
    }

    static int kRpcRpcSetEelHeadSprite2;
}
