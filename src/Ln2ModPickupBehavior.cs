/*
 * Upgrade pickup for the LN2 mod. Grabbing it sends an RPC that hides the pickup and logs its text
 * on each client, and the server sets the ln2Mod flag on sub stats. HasUpgrade returns that flag,
 * or false when there are no sub stats. The static constructor registers the RPC handler under the
 * hash that CallRpcPickUpUpgrade writes.
 */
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
		// Clients run this RPC too, so the flag is set only on the server, through Networkln2Mod.
		if (isServer) {
			if (GameControllerBehavior.subStats != null) {
				GameControllerBehavior.subStats.Networkln2Mod = true;
			} else {
				Debug.LogError ("GameControllerBehavior.subStats was null when running Ln2ModPickupBehavior.RpcPickupUpgrade()");
			}
		}
	}

	private static int kRpcRpcPickUpUpgrade;

	protected static void InvokeRpcRpcPickUpUpgrade(NetworkBehaviour obj, NetworkReader reader)
	{
		// Runs on receipt and drops the call when no client is active.
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcPickUpUpgrade called on server.");
			return;
		}
		((Ln2ModPickupBehavior)obj).RpcPickUpUpgrade();
	}

	public void CallRpcPickUpUpgrade()
	{
		// Sending works only while a server is active.
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcPickUpUpgrade called on client.");
			return;
		}
		// The message carries two short values, the handler's hash and this object's netId, so
		// receivers can find both the object and the delegate.
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcPickUpUpgrade);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcPickUpUpgrade");
	}

	static Ln2ModPickupBehavior()
	{
		kRpcRpcPickUpUpgrade = 781130274;
		RegisterRpcDelegate(typeof(Ln2ModPickupBehavior), kRpcRpcPickUpUpgrade, InvokeRpcRpcPickUpUpgrade);
		NetworkCRC.RegisterBehaviour("Ln2ModPickupBehavior", 0);
	}
}
