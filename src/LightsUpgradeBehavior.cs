/*
 * Upgrade pickup. When a player grabs it, an RPC tells every client to hide the pickup and log its
 * text, and the server sets the sub's light upgrade flag. HasUpgrade reports that flag and returns
 * false when no sub stats exist. The static constructor registers the RPC handler under the hash
 * that CallRpcPickUpUpgrade writes into each message.
 */
using UnityEngine;
using UnityEngine.Networking;

public class LightsUpgradeBehavior : UpgradePickupBehavior {
	public string upgradeTextString;

	private void Start () {
		upgradeText = GameObject.Find ("UpgradeText");
	}

	public override void PickUpObject(GameObject playerGrabbing){
		base.PickUpObject (playerGrabbing);
		// Sent after the base pickup logic. CallRpcPickUpUpgrade only sends while a server is
		// active and logs an error otherwise.
		CallRpcPickUpUpgrade ();
	}


	[ClientRpc]
	public void RpcPickUpUpgrade(){
		pickedUp = true;
		TurnInvisible ();
		GameControllerBehavior.activityLog.AddLog (upgradeTextString, Color.white, 10f);
		// Every client runs this RPC, so the flag is written only on the server.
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

	private static int kRpcRpcPickUpUpgrade;

	protected static void InvokeRpcRpcPickUpUpgrade(NetworkBehaviour obj, NetworkReader reader)
	{
		// Runs when the message arrives and drops the call when no client is active.
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcPickUpUpgrade called on server.");
			return;
		}
		((LightsUpgradeBehavior)obj).RpcPickUpUpgrade();
	}

	public void CallRpcPickUpUpgrade()
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcPickUpUpgrade called on client.");
			return;
		}
		// The message holds two short values, the handler's hash and this object's netId, which
		// receivers use to find both the object and the registered delegate.
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcPickUpUpgrade);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcPickUpUpgrade");
	}

	static LightsUpgradeBehavior()
	{
		kRpcRpcPickUpUpgrade = 674311774;
		RegisterRpcDelegate(typeof(LightsUpgradeBehavior), kRpcRpcPickUpUpgrade, InvokeRpcRpcPickUpUpgrade);
		NetworkCRC.RegisterBehaviour("LightsUpgradeBehavior", 0);
	}
}
