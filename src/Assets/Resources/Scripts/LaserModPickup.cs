using UnityEngine;
using UnityEngine.Networking;

public class LaserModPickup : UpgradePickupBehavior {

    public string upgradeTextString;

    private void Start() {
        upgradeText = GameObject.Find("UpgradeText");
    }

    public override void PickUpObject(GameObject playerGrabbing) {
        base.PickUpObject(playerGrabbing);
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
        
        if (isServer) {
            if (GameControllerBehavior.subStats != null) {
                GameControllerBehavior.subStats.NetworklaserMod = true;
            } else {
                Debug.LogError("GameControllerBehavior.subStats was null when running LaserModPickup.RpcPickupUpgrade()");
            }
        }
    }
}
