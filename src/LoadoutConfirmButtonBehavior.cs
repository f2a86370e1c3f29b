/*
 * Holds a static flag that records whether loadout choices were confirmed. The OnGameEnd event
 * clears it; Start subscribes the handler and OnDisable removes it.
 */
using UnityEngine;
using Rewired;

public class LoadoutConfirmButtonBehavior : MonoBehaviour {
	public static bool confirmLoadoutChoices = false;

	private void Start () {
		NetworkManagerBehavior.OnGameEnd += new NetworkManagerBehavior.NetworkLevelEvents (ResetAllStatics);
	}

	private void OnDisable () {
		NetworkManagerBehavior.OnGameEnd -= new NetworkManagerBehavior.NetworkLevelEvents (ResetAllStatics);
	}

	void ResetAllStatics () {
		confirmLoadoutChoices = false;
	}

	public static void ConfirmLoadoutChoices(){
		// Repeat calls neither log again nor change anything until the flag is reset.
		if (confirmLoadoutChoices == false) {
			confirmLoadoutChoices = true;
			Debug.Log ("LOADOUT READY. Number of players ready according to net manager: " + NetworkManagerBehavior.numPlayersLoadoutReady);
			Debug.Log ("LOADOUT READY. Number of total players according to net manager: " + NetworkManagerBehavior.crewMembers.Count);
		}
	}
}
