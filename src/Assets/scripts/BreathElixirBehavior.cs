using UnityEngine;
using UnityEngine.Networking;

public partial class BreathElixirBehavior : PickupParent
{
	public int breathBoostAmount;
	string sideEffectText;


	public override void PickUpObject(GameObject playerPickingUp)
	{
		base.PickUpObject(playerPickingUp);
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
}
