/*
 * A pickup that, when grabbed, runs the base pickup logic and then a client RPC that marks it
 * picked up, hides it and writes its text to the activity log on each client. On the server only,
 * that RPC also sets the damage-upgrade flag on the shield prefab's ShieldBehavior. The pickup
 * counts as usable only while a shields power console exists in the scene.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ShieldShockerUpgradeBehavior : UpgradePickupBehavior {
    public string upgradeTextString;
    void Start() {
        upgradeText = GameObject.Find("UpgradeText");
    }
    public override void PickUpObject(GameObject playerGrabbing) {
        base.PickUpObject(playerGrabbing);
        RpcPickUpUpgrade();
    }
    [ClientRpc]
    public void RpcPickUpUpgrade() {
        pickedUp = true;
        TurnInvisible();
        // The found UpgradeText object is only null-checked here; the message itself goes to the
        // shared activity log for ten seconds.
        if (upgradeText != null) {
            GameControllerBehavior.activityLog.AddLog(upgradeTextString, Color.white, 10f);
        } else {
            Debug.LogError("GameObject upgradeText was null when running ShieldShockerUpgradeBehavior.RpcPickUpUpgrade()");
        }
        if (isServer) {
            if (GameControllerBehavior.subStats != null) {
                GameControllerBehavior.subStats.shieldPrefab.GetComponent<ShieldBehavior>().hasShieldDamageUpgrade = true;
            } else {
                Debug.LogError("GameControllerBehavior.subStats was null when running ShieldShockerUpgradeBehavior.RpcPickUpUpgrade()");
            }
        }
    }
    public override bool IsUsable() {
        if (FindObjectOfType<ShieldsPowerConsoleBehavior>() != null) {
            return base.IsUsable();
        } else {
            return false;
        }
    }
}
