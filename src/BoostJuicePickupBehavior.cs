/*
 * On pickup, the server adds a random share of the sub's maximum boost juice and clamps the tank.
 * An RPC then hides the pickup and logs it on every client.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BoostJuicePickupBehavior : PickupParent {

    [Range(0.0f,1.0f)]
    public float minFuelProportion = 0.5f; // to max tank
    [Range(0.0f,1.0f)]
    public float maxFuelProPortion = 0.5f;
    
    public override void PickUpObject(GameObject playerPickingUp) {
        base.PickUpObject(playerPickingUp);
        if(GameControllerBehavior.subStats != null) {
            // Example: with maxBoostJuice 100 and both proportions at 0.5, exactly 50 is added
            // before clamping.
            float recovered = UnityEngine.Random.Range(
                GameControllerBehavior.subStats.maxBoostJuice * minFuelProportion,
                GameControllerBehavior.subStats.maxBoostJuice * maxFuelProPortion);
            GameControllerBehavior.subStats.boostJuice += recovered;
            GameControllerBehavior.subStats.boostJuice = Mathf.Clamp(GameControllerBehavior.subStats.boostJuice, 0.0f, GameControllerBehavior.subStats.maxBoostJuice);
        }
        this.RpcShowGrabbedFuel();
    }

    [ClientRpc]
    public void RpcShowGrabbedFuel() {
        this.pickedUp = true;
        this.TurnInvisible();
        GameControllerBehavior.activityLog.AddLog("Picked up Fuel!", Color.white, 10f);
    }
}
