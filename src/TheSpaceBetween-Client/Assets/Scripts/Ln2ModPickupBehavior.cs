using UnityEngine;
using UnityEngine.Networking;

public class Ln2ModPickupBehavior : UpgradePickupBehavior {
	public string upgradeTextString;

	private void Start () {
		upgradeText = GameObject.Find ("UpgradeText");
	}
		
	public override void PickUpObject(GameObject playerGrabbing){
		base.PickUpObject (playerGrabbing);
		CallRpcPickUpUpgrade ();
	}

	protected override bool HasUpgrade(){
		if (GameControllerBehavior.subStats != null) {
			return GameControllerBehavior.subStats.ln2Mod;
		} else {
			return false;
		}
	}

	[ClientRpc]
	public void RpcPickUpUpgrade(){
		pickedUp = true;
		TurnInvisible ();
		GameControllerBehavior.activityLog.AddLog (upgradeTextString, Color.white, 10f);
		if (isServer) {
			if (GameControllerBehavior.subStats != null) {
				GameControllerBehavior.subStats.Networkln2Mod = true;
			} else {
				Debug.LogError ("GameControllerBehavior.subStats was null when running Ln2ModPickupBehavior.RpcPickupUpgrade()");
			}
		}
	}
}
