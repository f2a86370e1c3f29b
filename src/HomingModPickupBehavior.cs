/*
 * Upgrade pickup that, once grabbed, hides itself on every client and posts its text to the
 * activity log; on the server only, it also turns on the sub's homing flag.
 */
using UnityEngine;
using UnityEngine.Networking;

public class HomingModPickupBehavior : UpgradePickupBehavior {
    public string upgradeTextString;

    private void Start() {
        upgradeText = GameObject.Find("UpgradeText");
    }

    public override void PickUpObject(GameObject playerGrabbing) {
        base.PickUpObject(playerGrabbing);
        RpcPickUpUpgrade();
    }

    /// <summary>
    /// Reports false when no sub stats exist yet.
    /// </summary>
    protected override bool HasUpgrade() {
        if (GameControllerBehavior.subStats != null) {
            return GameControllerBehavior.subStats.homingMod;
        } else {
            return false;
        }
    }

    [ClientRpc]
    public void RpcPickUpUpgrade() {
        pickedUp = true;
        TurnInvisible();

        GameControllerBehavior.activityLog.AddLog(upgradeTextString, Color.white, 10f);

        // Only the server writes the flag; clients just hide the pickup and log.
        if (isServer) {
            if (GameControllerBehavior.subStats != null) {
                GameControllerBehavior.subStats.homingMod = true;
            } else {
                Debug.LogError("GameControllerBehavior.subStats was null when running HomingModPickupBehavior.RpcPickupUpgrade()");
            }
        }
    }
}
