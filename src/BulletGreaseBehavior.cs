/*
 * Fire-rate upgrade pickup. After the base pickup logic, PickUpObject sends a client RPC that
 * marks the pickup as taken, hides it and logs upgradeTextString on each client. Only the server
 * instance adds upgradeRate to the shared fire-rate count. HasUpgrade reports whether that count
 * has reached its maximum, and it returns false while sub stats is null.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BulletGreaseBehavior : UpgradePickupBehavior {
	public string upgradeTextString;

	void Start(){

		upgradeText = GameObject.Find ("UpgradeText");
	}

	protected override void Update () {
		base.Update ();
	}

	public override void PickUpObject(GameObject playerGrabbing){
		base.PickUpObject (playerGrabbing);
		RpcPickUpUpgrade ();
	}
	[ClientRpc]
	public void RpcPickUpUpgrade(){
		pickedUp = true;
		TurnInvisible ();
		GameControllerBehavior.activityLog.AddLog (upgradeTextString, Color.white, 10f);
		//If we are the server, upgrade
		if (isServer) {
			if (GameControllerBehavior.subStats != null) {
				GameControllerBehavior.subStats.numFireRateUpgrades += GameControllerBehavior.subStats.upgradeRate;
			} else {
				Debug.LogError ("GameControllerBehavior.subStats was null when running BulletGreaseBehavior.RpcPickUpUpgrade()");
			}
		}
	}
	protected override bool HasUpgrade(){
		bool hasBulletTimer = false;
		if (GameControllerBehavior.subStats != null) {
			if (GameControllerBehavior.subStats.numFireRateUpgrades >= GameControllerBehavior.subStats.maxFireRateUpgrades)
				hasBulletTimer = true;
		}

		return hasBulletTimer;
	}
}
