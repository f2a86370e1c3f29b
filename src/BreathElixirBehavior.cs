/*
 * A pickup that raises breath on the player who takes it. On the server, PickUpObject runs the
 * base pickup and then broadcasts RpcPickUpElixir with the player who took it. Every client marks
 * the elixir picked up and hides it. Only the client whose local player matches adds
 * breathBoostAmount to GlobalStats.breathBooster, sends CmdRequestAddPotionToXPHandler and logs a
 * message. The static constructor registers the RPC id so incoming messages reach
 * InvokeRpcRpcPickUpElixir.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class BreathElixirBehavior : PickupParent
{
	public int breathBoostAmount;
	string sideEffectText;


	public override void PickUpObject(GameObject playerPickingUp)
	{
		base.PickUpObject(playerPickingUp);
		// This must run on the server; on a client CallRpcPickUpElixir only logs an error and
		// nothing is broadcast.
		CallRpcPickUpElixir(playerPickingUp);
	}


	[ClientRpc]
	void RpcPickUpElixir(GameObject playerPickingUp)
	{
		// The object has been picked up
		pickedUp = true;
		TurnInvisible();

		// If this is our player, apply the effect
		if (NetworkManagerBehavior.myLocalPlayer != null && playerPickingUp == NetworkManagerBehavior.myLocalPlayer)
		{
			// Perform the repair
			RepairBoost();

			// Feedback
			ShowText();
		}
	}


	public void RepairBoost()
	{
		// Get player
		PlayerNetworking pNet = NetworkManagerBehavior.myPlayerNetworking;

		// Increment breathBooster
		GlobalStats.breathBooster += breathBoostAmount;
		pNet.CallCmdRequestAddPotionToXPHandler();
	}


	public void ShowText()
	{
		// Visual feedback
		GameControllerBehavior.activityLog.AddLog("Breath Boosted!", Color.white, 10);
	}

	private static int kRpcRpcPickUpElixir;

	/// <summary>
	/// Reads back the player GameObject written by CallRpcPickUpElixir and passes it as the only
	/// argument.
	/// </summary>
	protected static void InvokeRpcRpcPickUpElixir(NetworkBehaviour obj, NetworkReader reader)
	{
		if (!NetworkClient.active)
		{
			Debug.LogError("RPC RpcPickUpElixir called on server.");
			return;
		}
		((BreathElixirBehavior)obj).RpcPickUpElixir(reader.ReadGameObject());
	}

	public void CallRpcPickUpElixir(GameObject playerPickingUp)
	{
		if (!NetworkServer.active)
		{
			Debug.LogError("RPC Function RpcPickUpElixir called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((short)2);
		networkWriter.WritePackedUInt32((uint)kRpcRpcPickUpElixir);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		// The player is written after the netId, in the same position the receiver reads it, so
		// both sides must keep this order.
		networkWriter.Write(playerPickingUp);
		SendRPCInternal(networkWriter, 0, "RpcPickUpElixir");
	}

	static BreathElixirBehavior()
	{
		kRpcRpcPickUpElixir = 1439456190;
		RegisterRpcDelegate(typeof(BreathElixirBehavior), kRpcRpcPickUpElixir, InvokeRpcRpcPickUpElixir);
		NetworkCRC.RegisterBehaviour("BreathElixirBehavior", 0);
	}
}
