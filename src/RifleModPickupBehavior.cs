using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Pickup that swaps the weapons consoles' first ammo slot to SNIPER.
/// </summary>
public class RifleModPickupBehavior : UpgradePickupBehavior {
	public string upgradeTextString;

	void Start() {
		upgradeText = GameObject.Find("UpgradeText");
	}

	public override void PickUpObject(GameObject playerGrabbing) {
		base.PickUpObject(playerGrabbing);
		RpcPickUpUpgrade();
	}

	/// <summary>
	/// Only the loaded ammo type is checked. A console holding SNIPER in ammoType1 but not loaded
	/// reports false.
	/// </summary>
	override protected bool HasUpgrade() {
		WeaponsConsoleBehavior[] console = GameObject.FindObjectsOfType<WeaponsConsoleBehavior>();
		// Upgrade is fresh to us and can be applied
		if (console != null && console.Length > 0) {
			foreach (WeaponsConsoleBehavior w in console) {
				// we have the upgrade
				if (w.currentAmmoType == WeaponsConsoleBehavior.AmmoType.SNIPER) {
					return true;
				}
			}
		}
		// the rifle upgrade is missing, return false so it can be used for the upgrade
		return false;
	}

	[ClientRpc]
	public void RpcPickUpUpgrade() {
		pickedUp = true;
		TurnInvisible();
		GameControllerBehavior.activityLog.AddLog(upgradeTextString, Color.white, 10f);
		// Checks the local player's server flag, not this object's.
		if(NetworkManagerBehavior.myPlayerNetworking.isServer){
			WeaponsConsoleBehavior[] console = GameObject.FindObjectsOfType<WeaponsConsoleBehavior>();
			// Upgrade is fresh to us and can be applied
			if (console != null && console.Length > 0) {
				foreach (WeaponsConsoleBehavior w in console) {
					// the ammo in the chamber is also in the hopper. We must also replace it.
					if(w.currentAmmoType == w.ammoType1) {
						w.NetworkcurrentAmmoType = WeaponsConsoleBehavior.AmmoType.SNIPER;
					}
					// the ammo not in use will receive the upgrade
					w.NetworkammoType1 = WeaponsConsoleBehavior.AmmoType.SNIPER;
				}
			}
		}
	}
}
