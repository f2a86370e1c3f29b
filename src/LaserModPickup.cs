/*
 * Upgrade pickup that grants the laser mod. On the server, picking it up runs the base behaviour
 * and then sends an RPC. Every client marks the pickup taken, hides it and adds the upgrade text
 * to the activity log. The server side also sets the synced laserMod flag. HasUpgrade reports that
 * flag, or false when there are no sub stats. The remaining members send and receive the RPC by a
 * registered numeric id.
 */
using UnityEngine;
using UnityEngine.Networking;

public class LaserModPickup : UpgradePickupBehavior {

    public string upgradeTextString;

    private void Start() {
        // The upgrade text is found by object name, so a scene object named "UpgradeText" must
        // exist.
        upgradeText = GameObject.Find("UpgradeText");
    }

    public override void PickUpObject(GameObject playerGrabbing) {
        base.PickUpObject(playerGrabbing);
        // CallRpcPickUpUpgrade logs an error and returns off the server, so only a server pickup
        // reaches clients.
        CallRpcPickUpUpgrade();
    }

    protected override bool HasUpgrade() {
        if (GameControllerBehavior.subStats != null) {
            return GameControllerBehavior.subStats.laserMod;
        }
        else {
            return false;
        }
    }

    [ClientRpc]
    public void RpcPickUpUpgrade() {
        pickedUp = true;

        TurnInvisible();
        GameControllerBehavior.activityLog.AddLog(upgradeTextString, Color.white, 10);
        
        // On a host the RPC runs where isServer is true, which is where the synced laser-mod flag
        // is set.
        if (isServer) {
            if (GameControllerBehavior.subStats != null) {
                GameControllerBehavior.subStats.NetworklaserMod = true;
            } else {
                Debug.LogError("GameControllerBehavior.subStats was null when running LaserModPickup.RpcPickupUpgrade()");
            }
        }
    }

    private static int kRpcRpcPickUpUpgrade;

    protected static void InvokeRpcRpcPickUpUpgrade(NetworkBehaviour obj, NetworkReader reader)
    {
        // Logs an error and ignores the call when no client is active.
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcPickUpUpgrade called on server.");
            return;
        }
        ((LaserModPickup)obj).RpcPickUpUpgrade();
    }

    public void CallRpcPickUpUpgrade()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcPickUpUpgrade called on client.");
            return;
        }
        // The payload is a header, then the packed RPC id, then this object's netId, sent on
        // channel 0. The receiving side reads these in the same order.
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcPickUpUpgrade);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(networkWriter, 0, "RpcPickUpUpgrade");
    }

    static LaserModPickup()
    {
        // Registers the handler under this id; sender and receiver must share the same value.
        kRpcRpcPickUpUpgrade = 1413077696;
        RegisterRpcDelegate(typeof(LaserModPickup), kRpcRpcPickUpUpgrade, InvokeRpcRpcPickUpUpgrade);
        NetworkCRC.RegisterBehaviour("LaserModPickup", 0);
    }
}
