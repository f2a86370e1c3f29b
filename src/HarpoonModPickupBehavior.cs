/*
 * Pickup that switches weapons consoles over to harpoon ammo. On the server, PickUpObject runs the
 * base pickup and broadcasts RpcPickUpUpgrade. Each client then hides the item and logs
 * upgradeTextString, and the server alone rewrites the consoles' first ammo slot. HasUpgrade
 * reports whether any console already fires harpoons. CallRpcPickUpUpgrade and
 * InvokeRpcRpcPickUpUpgrade are linked by the id registered in the static constructor.
 */
using UnityEngine;
using UnityEngine.Networking;

public class HarpoonModPickupBehavior : UpgradePickupBehavior
{


    public string upgradeTextString;


    // Start is called before the first frame update
    void Start()
    {
        upgradeText = GameObject.Find("UpgradeText");

    }



    public override void PickUpObject(GameObject playerGrabbing)
    {
        base.PickUpObject(playerGrabbing);

        CallRpcPickUpUpgrade();
    }

    protected override bool HasUpgrade()
    {

        // Returns true as soon as one console's current ammo is HARPOON; consoles that only hold
        // it in ammoType1 don't count.
        WeaponsConsoleBehavior[] wCons = FindObjectsOfType<WeaponsConsoleBehavior>();

        if (wCons != null && wCons.Length > 0)
        {
            foreach (WeaponsConsoleBehavior wCon in wCons)
            {
                if (wCon.currentAmmoType == WeaponsConsoleBehavior.AmmoType.HARPOON)
                {
                    return true;
                }
            }
        }

        return false;
    }

    [ClientRpc]
    public void RpcPickUpUpgrade()
    {
        pickedUp = true;

        TurnInvisible();

        GameControllerBehavior.activityLog.AddLog(upgradeTextString, Color.white, 10f);

        if (NetworkManagerBehavior.myPlayerNetworking.isServer)
        {
            WeaponsConsoleBehavior[] wCons = FindObjectsOfType<WeaponsConsoleBehavior>();

            if (wCons != null && wCons.Length > 0)
            {
                foreach (WeaponsConsoleBehavior wCon in wCons)
                {
                    // A console firing its first ammo type switches at once. One firing another
                    // type keeps it, though its first slot still becomes HARPOON.
                    if (wCon.currentAmmoType == wCon.ammoType1)
                    {
                        wCon.currentAmmoType = WeaponsConsoleBehavior.AmmoType.HARPOON;
                    }

                    wCon.ammoType1 = WeaponsConsoleBehavior.AmmoType.HARPOON;
                }
            }
        }
    }

    private static int kRpcRpcPickUpUpgrade;

    protected static void InvokeRpcRpcPickUpUpgrade(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcPickUpUpgrade called on server.");
            return;
        }
        ((HarpoonModPickupBehavior)obj).RpcPickUpUpgrade();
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

    static HarpoonModPickupBehavior()
    {
        // The same id must be registered on every peer for incoming messages to reach
        // InvokeRpcRpcPickUpUpgrade.
        kRpcRpcPickUpUpgrade = 1520595710;
        RegisterRpcDelegate(typeof(HarpoonModPickupBehavior), kRpcRpcPickUpUpgrade, InvokeRpcRpcPickUpUpgrade);
        NetworkCRC.RegisterBehaviour("HarpoonModPickupBehavior", 0);
    }
}
