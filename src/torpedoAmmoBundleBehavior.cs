/*
 * Adds torpedoes when a player picks up this ammo bundle on the server. After the base pickup it
 * rolls a torpedo count between the configured bounds. It splits that count across every
 * TorpedoDispenserBehavior in the scene through their replicated setters. Then it broadcasts an
 * RPC that hides the bundle and its child sprites and logs the pickup on each client.
 */
using UnityEngine;
using UnityEngine.Networking;

public class torpedoAmmoBundleBehavior : PickupParent
{
    //range of torpedoes added on pickup
    public int torpedoesMin = 5;
    /// <summary>
    /// Random.value spans 0 to 1 and the result is truncated, so rolls run from torpedoesMin up to
    /// torpedoesMax, the top value only when Random.value is exactly 1.
    /// </summary>
    public int torpedoesMax = 25;

    //We want to override this function to add torpedoes instead
    public override void PickUpObject(GameObject playerPickingUp)
    {
        base.PickUpObject(playerPickingUp);

        //make this random for fun:
        int totalTorpedoesToAdd = (int)(torpedoesMin + (Random.value * (torpedoesMax - torpedoesMin)));

        //grab all torpedo dispensers
        TorpedoDispenserBehavior[] dispenserArr = GameObject.FindObjectsOfType<TorpedoDispenserBehavior>();

        //syncvars so that they will replicate to the client
        int torpedoesPerTorpedoDispenser = (int)Mathf.Ceil(((float)totalTorpedoesToAdd) / ((float)dispenserArr.Length));

        // Each dispenser gets the rolled total divided by the dispenser count, rounded up: 15
        // torpedoes over 4 dispensers gives ceil(3.75) = 4 each, 16 in all.
        if (dispenserArr != null && dispenserArr.Length > 0)
        {
            foreach (TorpedoDispenserBehavior dispenser in dispenserArr)
            {
                // Written through the Network-prefixed setter so the new count reaches clients.
                dispenser.NetworknumTorpedoes = dispenser.numTorpedoes + torpedoesPerTorpedoDispenser;
            }
        }
        else
        {
            Debug.LogError("var dispenserArr was null or had a zero-length when running TorpedoAmmoBundleBehavior.PickUpObject()");
        }



        //call the RPC that makes the sprite off, and shows a log to all clients
        CallRpcShowGrabbedAmmo();
    }

    [ClientRpc]
    public void RpcShowGrabbedAmmo()
    {
        pickedUp = true;
        TurnInvisible();

        // Child sprite renderers are switched off along with TurnInvisible, hiding every sprite
        // under the bundle.
        SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>();

        foreach (SpriteRenderer renderer in renderers)
        {
            renderer.enabled = false;
        }

        // Runs on each client, so every player's activity log shows the pickup.
        GameControllerBehavior.activityLog.AddLog("Picked Up Torpedo Ammunition!", Color.white, 10);
    }

    private static int kRpcRpcShowGrabbedAmmo;

    protected static void InvokeRpcRpcShowGrabbedAmmo(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcShowGrabbedAmmo called on server.");
            return;
        }
        ((torpedoAmmoBundleBehavior)obj).RpcShowGrabbedAmmo();
    }

    public void CallRpcShowGrabbedAmmo()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcShowGrabbedAmmo called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        // Header, RPC id and netId only; the RPC carries no arguments.
        networkWriter.WritePackedUInt32((uint)kRpcRpcShowGrabbedAmmo);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(networkWriter, 0, "RpcShowGrabbedAmmo");
    }

    static torpedoAmmoBundleBehavior()
    {
        kRpcRpcShowGrabbedAmmo = 910682852;
        // Binds the RPC id to its invoke handler so incoming calls reach RpcShowGrabbedAmmo.
        RegisterRpcDelegate(typeof(torpedoAmmoBundleBehavior), kRpcRpcShowGrabbedAmmo, InvokeRpcRpcShowGrabbedAmmo);
        NetworkCRC.RegisterBehaviour("torpedoAmmoBundleBehavior", 0);
    }
}
