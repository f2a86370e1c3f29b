using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class PickupParent : NetworkBehaviour 
{
	/// <summary>
	/// Base class for pickups; subclasses override IsUsable, TurnInvisible, CannotPickupObject and
	/// PickUpObject.
	/// </summary>
	public bool foundMyPlayer;
	public bool pickedUp;
	public bool pickupAtDinner;
	public bool forceHighlightOff;
	public bool turnInvisibleAfterPickup = true;
	public GameObject interactionHighlight;

	protected virtual void OnDestroy()
	{
		CancelInvoke();
		StopAllCoroutines();
	}

	protected virtual void Update()
	{
		// The highlight is refreshed only until pickup. The forceHighlightOff check below runs
		// afterwards, so it overrides both branches.
		if(!pickedUp)
        {
            if(foundMyPlayer && IsUsable())
            {
                interactionHighlight.SetActive(true);
            }
            else
            {
			    interactionHighlight.SetActive(false);
            }
        }


		if(forceHighlightOff)
		{
			interactionHighlight.SetActive(false);
		}
	}

	protected virtual void OnTriggerStay2D(Collider2D col)
	{
		if(col.gameObject.tag == "Player")
		{
			if(!pickedUp)
			{
				// Reset on every stay by any player, then set again only for the local player.
				foundMyPlayer = false;
				
				// check if the player object is mine - because the collider object we're touching could be other people's player objects
				if(col.gameObject == NetworkManagerBehavior.myLocalPlayer)
				{
					foundMyPlayer = true;
					MoveCharacter moveCharacterScript = col.gameObject.GetComponent<MoveCharacter>();
					// interact key pressed, then try and give equipment to player
					if((hardInput.GetKeyDown("Interact") && !ChatBoxSwitch.isChatting) || (pickupAtDinner && moveCharacterScript != null && moveCharacterScript.atDinner))
					{
						if(IsUsable())
						{
                            HandleWeapons handleWeaponsScript = col.gameObject.GetComponent<HandleWeapons>();

							// pickedUp is set right after the server command, so later stay
							// callbacks do not send the request again.
							if(handleWeaponsScript != null && handleWeaponsScript.canPickUpObject)
							{
								handleWeaponsScript.PickUpObject();
								NetworkManagerBehavior.myPlayerNetworking.CallCmdGrabPickup(gameObject, NetworkManagerBehavior.myLocalPlayer);
								pickedUp = true;
								if(GetComponentInChildren<ItemDisplayName>() != null && GetComponentInChildren<UpgradePickupBehavior>() == null) // check to make sure it's the handheld item, and text shows when player picks up
								{									
									string itemName = GetComponentInChildren<ItemDisplayName>().displayName;
									GameControllerBehavior.activityLog.AddLog("Picked up " + itemName + "!", Color.white, 10f);
								}
								if(turnInvisibleAfterPickup)//Turn off visual asset and any other non-essential physical components
								{
									TurnInvisible();
								}
							}
						}
						else
						{
							CannotPickupObject();
						}
					}

					
				}
			}
		}
	}

	public virtual bool IsUsable()
	{
		return true;
	}

	protected virtual void OnTriggerExit2D(Collider2D col)
	{
		// Compares the root, so a child collider of the local player also clears the highlight; it
		// skips work until a local player exists.
		if(col != null && NetworkManagerBehavior.myLocalPlayer != null)
		{
			//Check to ignore anything about another player going in range
			if(col.transform.root.gameObject == NetworkManagerBehavior.myLocalPlayer)
			{
				foundMyPlayer = false;
				interactionHighlight.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Destroys only the SpriteRenderer components. Colliders and scripts stay until the object
	/// itself is destroyed.
	/// </summary>
	protected virtual void TurnInvisible()
	{
		SpriteRenderer[] allSprites = GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer currSprite in allSprites)
		{
			Destroy(currSprite);
		}
	}

	// Called when MyPlayer tries to pick up an object that isn't usable
	protected virtual void CannotPickupObject()
	{
		Debug.Log("Cannot pick up object: " + gameObject);
	}

	/// <summary>
	/// Destruction happens after 3 seconds and only on the server, and only for objects with a
	/// NetworkIdentity. On clients this only hides the object and marks it picked up.
	/// </summary>
	public virtual void PickUpObject(GameObject playerPickingUp)
	{
		pickedUp = true;
		TurnInvisible();
		Debug.Log("PickUpObject ran on " + gameObject + " with player picking up: " + playerPickingUp);

		// Server destroy the object after a few seconds
		StartCoroutine(ServerDestroyPickup());
	}

	IEnumerator ServerDestroyPickup()
	{
		yield return new WaitForSeconds(3);
		// Destroy on server after the wait

		if(gameObject != null)
		{
			if(gameObject.GetComponent<NetworkIdentity>() != null)
			{
				if(isServer)
				{
					NetworkServer.Destroy(gameObject);
				}
			}
		}
	}
}
