/*
 * Item pickup that puts its item into the picking player's loadout. The server calls PickUpObject,
 * which sends an RPC to all clients. Each client hides the pickup, and only the client owning the
 * picking player changes its slots and saved loadout. showDeadBody is a SyncVar that toggles a
 * skeleton child. The Network property runs its hook on a host before marking the value dirty.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ItemPickupBehavior : PickupParent
{
    public GameObject skeletonChildObj;
    public ItemType myItem;

    [SyncVar(hook = "ShowOrHideSkeleton")]
    public bool showDeadBody = true;

    public override void OnStartClient()
    {
        base.OnStartClient();
        ShowOrHideSkeleton(showDeadBody);
    }

    public override void PickUpObject(GameObject playerPickingUp)
    {
        base.PickUpObject(playerPickingUp);
        RpcPickUpItem(playerPickingUp);
    }

    [ClientRpc]
    void RpcPickUpItem(GameObject playerPickingUp) {
        // Runs on every client, so the pickup disappears for everyone. Only one client changes
        // slots.
        pickedUp = true;
        TurnInvisible();
        if (NetworkManagerBehavior.myLocalPlayer != null && playerPickingUp == NetworkManagerBehavior.myLocalPlayer) {
            //pick up item locally
            PickUpItemLocalPlayer();
        }
        
    }

    void ShowOrHideSkeleton(bool show)
    {
        // Stores the value because the hook is also called directly from OnStartClient and from
        // the Network setter.
        showDeadBody = show;
        if (skeletonChildObj != null)
        {
            if (show)
                skeletonChildObj.SetActive(true);
            else
                skeletonChildObj.SetActive(false);
        }
    }

    /// <summary>
    /// Slot order: item2 if it is empty and the player has a backpack, else item1 if it is empty.
    /// Otherwise the active slot is replaced and its saved item is dropped at the pickup's
    /// position: item1 if it is active, else item2.
    /// </summary>
    void PickUpItemLocalPlayer() {

        HandleWeapons localHW = NetworkManagerBehavior.myLocalPlayer.GetComponent<HandleWeapons>();

        //always go for item2, unless it doesn't exist
        if (localHW.GetItem(ItemSlot.item2) == ItemType.none && localHW.hasBackpack)
        {

            localHW
                .SetItem(myItem, ItemSlot.item2);

            // Each branch tells the server about the change and updates the saved loadout for the
            // same slot it filled.
            NetworkManagerBehavior.myPlayerNetworking.CmdSwitchLocalItem(false, ItemSlot.item2);

            LoadoutBehavior.saveItem2 = myItem;

        }
        else if (localHW.GetItem(ItemSlot.item1) == ItemType.none) {

            localHW.SetItem(myItem, ItemSlot.item1);

            NetworkManagerBehavior.myPlayerNetworking.CmdSwitchLocalItem(false, ItemSlot.item1);

            LoadoutBehavior.saveItem1 = myItem;
        }
        else if (localHW.item1.Active()) {
            //drop item 1
            NetworkManagerBehavior.myPlayerNetworking.CmdDropItem(LoadoutBehavior.saveItem1.GetHashCode(), transform.position);

            localHW.SetItem(myItem, ItemSlot.item1);

            NetworkManagerBehavior.myPlayerNetworking.CmdSwitchLocalItem(false, ItemSlot.item1);

            LoadoutBehavior.saveItem1 = myItem;
        }
        else {
            //drop item 2
            NetworkManagerBehavior.myPlayerNetworking.CmdDropItem(LoadoutBehavior.saveItem2.GetHashCode(), transform.position);

            localHW.SetItem(myItem, ItemSlot.item2);

            NetworkManagerBehavior.myPlayerNetworking.CmdSwitchLocalItem(false, ItemSlot.item2);

            LoadoutBehavior.saveItem2 = myItem;
        }

    }

    /// <summary>
    /// This needs to be performed by the server, not the server calling [Command]
    /// </summary>
    public virtual void PickUpItem() {
        // Only the server may destroy networked objects. On clients this call does nothing.
        if (isServer) {
            NetworkServer.Destroy(gameObject);
        }
    }

    public bool NetworkshowDeadBody
    {
        get
        {
            return showDeadBody;
        }
        set
        {
            // On a host the local client would not otherwise see the hook. The guard stops the
            // hook from re-entering this setter.
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                ShowOrHideSkeleton(value);
                base.syncVarHookGuard = false;
            }
            // Dirty bit 1u marks this SyncVar for the next sync.
            SetSyncVar(value, ref showDeadBody, 1u);
        }
    }
}
