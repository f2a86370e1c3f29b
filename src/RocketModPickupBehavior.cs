/*
 * Rocket upgrade pickup. PickUpObject runs the base pickup and then sends RpcPickUpUpgrade, which
 * hides the pickup and logs its text on each client; only the server sets the rocketMod flag on
 * subStats.
 */
using UnityEngine;
using UnityEngine.Networking;

public class RocketModPickupBehavior : UpgradePickupBehavior {

	public string upgradeTextString;

	void Start() {
		upgradeText = GameObject.Find("UpgradeText");
	}

	public override void PickUpObject(GameObject playerGrabbing) {
		base.PickUpObject(playerGrabbing);
		RpcPickUpUpgrade();
	}

	override protected bool HasUpgrade() {
		// With no subStats, the upgrade counts as missing.
		if(GameControllerBehavior.subStats != null){
			return GameControllerBehavior.subStats.rocketMod;
		}
		return false;
	}

	[ClientRpc]
	public void RpcPickUpUpgrade() {
		pickedUp = true;
		TurnInvisible();
		GameControllerBehavior.activityLog.AddLog(upgradeTextString, Color.white, 10f);
		if(isServer){

			if(GameControllerBehavior.subStats != null){
				GameControllerBehavior.subStats.NetworkrocketMod = true;
			}
			else{//edge case where this happens at the main menu
				Debug.LogError("GameControllerBehavior.subStats was null when running RocketModPickupBehavior.RpcPickupUpgrade()");
			}

		}
	}
}
