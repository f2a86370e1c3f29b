/*
 * Pickup that turns on the hazardous fuel modifier in the shared sub stats. On the server,
 * PickUpObject runs the base pickup and broadcasts RpcPickUpUpgrade. Each client then hides the
 * item and logs upgradeTextString, and the server sets
 * GameControllerBehavior.subStats.hazardousFuelMod. HasUpgrade reads that same flag and returns
 * false when subStats is missing.
 */
using UnityEngine;
using UnityEngine.Networking;

public class HazardousFuelPickup : UpgradePickupBehavior
{
    public string upgradeTextString;

    // Start is called before the first frame update
    void Start()
    {
        upgradeText = GameObject.Find("UpgradeText");
    }




    public override void PickUpObject(GameObject playerPickingUp)
    {
        base.PickUpObject(playerPickingUp);

        CallRpcPickUpUpgrade();
    }

    protected override bool HasUpgrade()
    {

        if (GameControllerBehavior.subStats != null)
        {
            return GameControllerBehavior.subStats.hazardousFuelMod;
        }

        return false;
    }

    [ClientRpc]
    public void RpcPickUpUpgrade()
    {
        pickedUp = true;

        TurnInvisible();

        GameControllerBehavior.activityLog.AddLog(upgradeTextString, Color.white, 10f);

        // This component's own isServer, so only the host sets the flag; other clients just hide
        // the item and log the text.
        if (isServer)
        {
            if (GameControllerBehavior.subStats != null)
            {
                GameControllerBehavior.subStats.hazardousFuelMod = true;
            }
            else
            {
                Debug.LogError("GameControllerBehavior.subStats was null when running HazardousFuelPickup.RpcPickupUpgrade()");
            }
        }
    }

    private static int kRpcRpcPickUpUpgrade;

    /// <summary>
    /// The message carries no arguments, so nothing is read from reader before the call.
    /// </summary>
    protected static void InvokeRpcRpcPickUpUpgrade(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcPickUpUpgrade called on server.");
            return;
        }
        ((HazardousFuelPickup)obj).RpcPickUpUpgrade();
    }

    public void CallRpcPickUpUpgrade()
    {
        // Only the server may broadcast; a client call logs an error and sends nothing.
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcPickUpUpgrade called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcPickUpUpgrade);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(networkWriter, 0, "RpcPickUpUpgrade");
    }

    static HazardousFuelPickup()
    {
        // Registered under this id so the receiving side can route the message to
        // InvokeRpcRpcPickUpUpgrade.
        kRpcRpcPickUpUpgrade = 1490114540;
        RegisterRpcDelegate(typeof(HazardousFuelPickup), kRpcRpcPickUpUpgrade, InvokeRpcRpcPickUpUpgrade);
        NetworkCRC.RegisterBehaviour("HazardousFuelPickup", 0);
    }
}
