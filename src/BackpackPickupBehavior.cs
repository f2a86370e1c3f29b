/*
 * A backpack pickup that shows or hides a skeleton child through a synced flag and marks the
 * picking player's HandleWeapons as carrying a backpack.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BackpackPickupBehavior : PickupParent 
{
	public GameObject skeletonChildObj;
	[SyncVar(hook = "ShowOrHideSkeleton")]
	public bool showDeadBody = true;


	public override void OnStartClient()
	{
		base.OnStartClient();
		ShowOrHideSkeleton(showDeadBody);
	}


	void ShowOrHideSkeleton(bool show)
	{
		// With a hook set, UNet does not assign the SyncVar itself, so the hook stores it;
		// OnStartClient calls the hook to apply the initial state.
		showDeadBody = show;
		if(skeletonChildObj != null)
		{
			if(show)
				skeletonChildObj.SetActive(true);
			else
				skeletonChildObj.SetActive(false);
		}
	}
	

	protected override void OnTriggerStay2D(Collider2D col)
	{
		// Pickup handling runs only while the local player has no backpack.
		if(NetworkManagerBehavior.myLocalPlayer != null && !NetworkManagerBehavior.myLocalPlayer.GetComponent<HandleWeapons>().hasBackpack)
		{
			base.OnTriggerStay2D(col);
		}
	}


	public override void PickUpObject(GameObject playerPickingUp)
	{
		base.PickUpObject(playerPickingUp);
		HandleWeapons h = playerPickingUp.GetComponent<HandleWeapons>();
		if(h != null)
		{
			h._hasBackpack = true;
		}
		RpcPickUpBackpack();
	}


	[ClientRpc]
	public void RpcPickUpBackpack()
	{
		pickedUp = true;
		TurnInvisible();
	}
}
