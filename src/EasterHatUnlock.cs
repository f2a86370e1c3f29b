/*
 * A hat pickup that unlocks and saves a cosmetic item when a player collects it. On spawn it gets
 * a small push. IsUsable stops a player from collecting a hat they already own, unless the hat
 * unlocks for the whole team. The server's PickUpObject sends RpcPickUpHat to every client. Each
 * client then hides the pickup and decides for itself whether to unlock the hat and any extra
 * items, then saves. The RPC is sent by CallRpcPickUpHat and received by InvokeRpcRpcPickUpHat.
 * Both use kRpcRpcPickUpHat, which the static constructor sets and registers.
 */
using UnityEngine.Networking;
using UnityEngine;

public class EasterHatUnlockBehavior : PickupParent
{
    private static int kRpcRpcPickUpHat;
    public PublicItemVariables.Items myHatType;
    public bool pickupUnlocksForAllTeamMembers = false;
    public PublicItemVariables.Items[] additionalItemsUnlocked;

    Rigidbody2D myRigidBody = null;

    void Start()
    {
        myRigidBody = GetComponent<Rigidbody2D>();

        // A one-time force of (7, 1) at start pushes the pickup mostly to the right.
        myRigidBody.AddForce(new Vector2(7f, 1f));
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    protected override void OnTriggerStay2D(Collider2D col)
    {
        base.OnTriggerStay2D(col);
    }

    protected override void OnTriggerExit2D(Collider2D col)
    {
        base.OnTriggerExit2D(col);
    }

    public override bool IsUsable() 
    {
        // Team-wide pickups are always usable. Otherwise the pickup is usable only while myHatType
        // is not yet purchased.
        bool checkIfHatAlreadyUnlocked = true;
        if(!pickupUnlocksForAllTeamMembers)
        {
            checkIfHatAlreadyUnlocked = !PublicItemVariables.GetPurchased(myHatType);
        }
        return checkIfHatAlreadyUnlocked;
    }

    public override void PickUpObject(GameObject playerPickingUp)
    {
        base.PickUpObject(playerPickingUp);
        CallRpcPickUpHat(playerPickingUp);
    }
    
    [ClientRpc]
    public void RpcPickUpHat(GameObject playerPickingUp)
    {
        // Runs on every client. Each client marks and hides its own copy, so the pickup vanishes
        // for everyone.
        pickedUp = true;
        TurnInvisible();

        if (pickupUnlocksForAllTeamMembers)
        {
            SetHatUnlockedAndSave();
        }
        else if (playerPickingUp != null &&
            NetworkManagerBehavior.myLocalPlayer != null &&
            playerPickingUp == NetworkManagerBehavior.myLocalPlayer)
        {
            SetHatUnlockedAndSave();
        }
    }

    private void SetHatUnlockedAndSave()
    {
        // Errors are logged, not rethrown. If an item throws partway through, earlier items may be
        // set but never saved.
        try
        {
            PublicItemVariables.SetPurchased(myHatType, true);

            if(additionalItemsUnlocked != null && additionalItemsUnlocked.Length > 0)
            {
                foreach(var additionalItem in additionalItemsUnlocked)
                {
                    PublicItemVariables.SetPurchased(additionalItem, true);
                }
            }

            // Saving happens once, after all items are set.
            PublicItemVariables.SaveItemData(true);
        }
        catch (System.Exception e)
        {
            Debug.LogError("Threw exception when running EasterHatUnlockBehavior.SetHatUnlockedAndSave: " + e.Message);
        }
    }

    /// <summary>
    /// Client-side receiver: reads the picker object from the message and calls RpcPickUpHat on
    /// this instance.
    /// </summary>
    protected static void InvokeRpcRpcPickUpHat(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcPickUpHat called on server.");
            return;
        }
        ((EasterHatUnlockBehavior)obj).RpcPickUpHat(reader.ReadGameObject());
    }

    public void CallRpcPickUpHat(GameObject playerPickingUp)
    {
        // Only an active server may send this. A client calling it just logs an error.
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcPickUpHat called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        // The message is two shorts, the packed RPC id, this object's network id and the picker
        // object, in that order. The receiver reads the picker argument after the header.
        networkWriter.Write((short)0);
        networkWriter.Write((short)2);
        networkWriter.WritePackedUInt32((uint)kRpcRpcPickUpHat);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(playerPickingUp);
        SendRPCInternal(networkWriter, 0, "RpcPickUpHat");
    }

    /// <summary>
    /// Links kRpcRpcPickUpHat to its receiver before any message can arrive. The sender and the
    /// registration must use the same id.
    /// </summary>
    static EasterHatUnlockBehavior()
    {
        kRpcRpcPickUpHat = 1473920418;
        RegisterRpcDelegate(typeof(EasterHatUnlockBehavior), kRpcRpcPickUpHat, InvokeRpcRpcPickUpHat);
        NetworkCRC.RegisterBehaviour("EasterHatUnlockBehavior", 0);
    }
}
