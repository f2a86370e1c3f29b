using UnityEngine;
using UnityEngine.Networking;

public class LightsUpgradeBehavior : UpgradePickupBehavior {
	public string upgradeTextString;

	private void Start () {
		upgradeText = GameObject.Find ("UpgradeText");
	}

	public override void PickUpObject(GameObject playerGrabbing){
		base.PickUpObject (playerGrabbing);
		CallRpcPickUpUpgrade ();
	}


	[ClientRpc]
	public void RpcPickUpUpgrade(){
		pickedUp = true;
		TurnInvisible ();
		GameControllerBehavior.activityLog.AddLog (upgradeTextString, Color.white, 10f);
		if (isServer) {
			if (GameControllerBehavior.subStats != null) {
				GameControllerBehavior.subStats.NetworklightUpgrade = true;
			} else {
				Debug.LogError ("GameControllerBehavor.subStats was null when running UpgradeEMPBehavior.RpcPickUpUpgrade()");
			}
		}
	}


	protected override bool HasUpgrade(){
		bool b = false;
		if(GameControllerBehavior.subStats != null && GameControllerBehavior.subStats.lightUpgrade == true){
			b = true;
		}
		return b;
	}
}
