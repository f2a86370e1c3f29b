/*
 * On the server, a pickup spawns a follower battery bound to the picking player. An RPC then tells
 * every client to hide the pickup and mark that player's HandleWeapons as holding the new battery.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BatteryPickupBehavior : PickupParent {

    public GameObject batteryFollowerPrefab;

    public override void PickUpObject(GameObject playerPickingUp) {
        base.PickUpObject(playerPickingUp);
        // We'll need to tell the new battery that it's only for the player
        // that requested it is is allowed to render and drop it
        GameObject instantiatedBattery = Instantiate(this.batteryFollowerPrefab, this.transform.position, Quaternion.identity);
        BatteryFollowPlayer bfp = instantiatedBattery.GetComponent<BatteryFollowPlayer>();
        bfp.playerToFollow = playerPickingUp; // SET THIS FIRST
        NetworkServer.Spawn(instantiatedBattery);
        // UNet sends the GameObject arguments by network identity, and each client resolves them
        // locally. Those that are not found arrive as null, which the RPC logs.
        this.RpcMakeFollowPlayerBattery(playerPickingUp, instantiatedBattery);
    }

    [ClientRpc]
    public void RpcMakeFollowPlayerBattery(GameObject playerRequesting, GameObject instantiatedBattery) {
        // Runs on every client, so the pickup is marked taken and hidden everywhere.
        this.pickedUp = true;
        this.TurnInvisible();
        if(playerRequesting != null) {
            if (instantiatedBattery != null) {

                HandleWeapons hw = playerRequesting.GetComponent<HandleWeapons>();
                if(hw != null) {
                    hw.holdingBattery = true;
                    hw.batteryHeld = instantiatedBattery;
                } else {
                    Debug.LogError("HandleWeapons hw was null when running BatteryPickupBehavior.RpcMakeFollowPlayerBattery()");
                }
            } else {
                Debug.LogError("GameObject instantiatedBattery was null when running BatteryPickupBehavior.RpcMakeFollowPlayerBattery()");
            }

        } else {
            Debug.LogError("GameObject playerRequesting was null when running BatteryPickupBehavior.RpcMakeFollowPlayerBattery()");
        }
    }
}
