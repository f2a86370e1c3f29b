using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class HandleWeapons : NetworkBehaviour
{
	public PointArm armMovement;
	private PlayerNetworking myPlayerNetworking;
	private MoveCharacter moveScript;
	public bool holdingTorpedo;
	public bool holdingBattery;
	public bool tempDisarm;
	public bool placedWeaponAtAltar;
	[SyncVar]
	public bool _hasBackpack = false;
	private bool justPickedUpObject;
	public bool canDisarm;
	public AudioSource switchSound;
	public GameObject backpack;
	public GameObject torpedo;
	public GameObject batteryHeld;
	private GameObject weaponPoint;

	public WeaponParent item1;
	public WeaponParent item2;
	private ItemType item1Type;
	private ItemType item2Type;

	private Coroutine myDisarmRoutine;

	public bool canUseArms
	{
		//Checks whether you can use arms (false during cutscenes, disarmed, turret, etc.)
		get
		{
			// canDisarm must be true here, and InitializeLoadout sets it once the starting items
			// are given. Until then the arms stay unusable.
			return (!tempDisarm &&
			        !holdingBattery &&
			        !holdingTorpedo &&
			        !moveScript.incapacitatedByEnemy &&
			        !moveScript.brigged &&
			        canDisarm &&
			        !MoveCharacter.viewingSub &&
			        !moveScript.inMenu &&
			        !moveScript.atDinner &&
			        !placedWeaponAtAltar);
		}
	}

	//You can't pick up an item or interface while doing things.
	public bool canPickUpObject
	{
		// atDinner blocks canUseArms but still allows pickups. justPickedUpObject adds a 0.5 s
		// cooldown after each pickup.
		get { return ((canUseArms || moveScript.atDinner) && !justPickedUpObject); }
	}

	//Determines whether the player has a backpack, either synced from the server or granted by the custom game options.
	public bool hasBackpack
	{
		get
		{
			return _hasBackpack ||
			       (GameControllerBehavior.gameSessionOptions != null &&
			        (GameControllerBehavior.gameSessionOptions.startWithBackpack &&
			         GameControllerBehavior.gameSessionOptions.customGame));
		}
	}

	private void Start()
	{
		myPlayerNetworking = GetComponent<PlayerNetworking>();
		moveScript = GetComponent<MoveCharacter>();
		// The path Renderers/obj_UpperBody/obj_ArmRight (plus obj_WeaponPoint below) must exist,
		// or these lookups throw.
		armMovement = transform.Find("Renderers").Find("obj_UpperBody").Find("obj_ArmRight").gameObject
			.GetComponent<PointArm>();
		weaponPoint = transform.Find("Renderers").Find("obj_UpperBody").Find("obj_ArmRight").Find("obj_WeaponPoint")
			.gameObject;
		armMovement.SetWeaponsScript(this);
		holdingTorpedo = false;
		if (isLocalPlayer)
		{
			//this function is what gives you your starting items, which is necessary for DisarmPlayer
			NetworkManagerBehavior.OnStartGame += InitializeLoadout;
		}

		// Every instance listens for game end, which drops the local player's OnStartGame handler
		// so the loadout isn't given again on a later start.
		NetworkManagerBehavior.OnGameEnd += UnsubscribeOnGameEnd;
	}

	//Basically used during cutscenes and during grabbing.
	public void TemporarilyDisarm()
	{
		tempDisarm = true;
		// Each call queues its own ReArm, so tempDisarm clears 0.1 s after the earliest pending
		// call.
		Invoke("ReArm", 0.1f);
	}

	public void ReArm()
	{
		tempDisarm = false;
	}

	private void UnsubscribeOnGameEnd()
	{
		if (isLocalPlayer)
		{
			NetworkManagerBehavior.OnStartGame -= InitializeLoadout;
		}
	}

	private void OnDisable()
	{
		if (isLocalPlayer)
		{
			NetworkManagerBehavior.OnStartGame -= InitializeLoadout;
		}

		NetworkManagerBehavior.OnGameEnd -= UnsubscribeOnGameEnd;
		// Drops any pending ReArm or ResetJustPickedUpObject and stops a running DisarmPlayer.
		CancelInvoke();
		StopAllCoroutines();
	}

	private void ResetJustPickedUpObject()
	{
		justPickedUpObject = false;
	}

	public void PickUpObject()
	{
		justPickedUpObject = true;
		Invoke("ResetJustPickedUpObject", .5f);
	}

	public void Update()
	{
		DetermineIfDisarm(); //decides whether the player should be disarmed. Necessary for cutscenes to remain in control of whether you can use arms.
		var shouldSwing = moveScript.moveLock;

		//This activates the BackpackMesh object to show whether or not you actually have a backpack.
		if (backpack.activeSelf != hasBackpack)
			backpack.SetActive(hasBackpack);

		//Switches item1 and item2 when the player has triggered that. Send to server as well.
		if (isLocalPlayer && canUseArms)
		{
			// After swapping locally, the server is told which slot is now active. If neither is
			// active, it gets slot 0 when item1 is empty and slot 1 otherwise.
			if (hardInput.GetKeyDown("Swap"))
			{
				//Switch items locally
				SwitchItems();

				//Determine which one is set
				if (item1 != null && item1.Active())
					myPlayerNetworking.CallCmdSwitchItem(0);
				else if (item2 != null && item2.Active())
					myPlayerNetworking.CallCmdSwitchItem(1);
				else if (item1 == null)
					myPlayerNetworking.CallCmdSwitchItem(0);
				else
					myPlayerNetworking.CallCmdSwitchItem(1);
			}
		}
	}

	//the arm itself handles swings, so when you can't use your arms, put it to a stop.
	private void DetermineIfDisarm()
	{
		if (isLocalPlayer)
		{
			if (!canUseArms)
			{
				// myDisarmRoutine keeps a second DisarmPlayer from starting while one is still
				// waiting. The routine clears it when it ends.
				if (myDisarmRoutine == null)
				{
					if (canDisarm)
					{
						// The current types are captured before DisarmPlayer overwrites them with
						// none, so the originals can be restored later.
						myDisarmRoutine = StartCoroutine(DisarmPlayer(item1Type, item2Type));
					}
				}
			}
		}
	}

	//Returns the item type of the currently held item.
	public ItemType GetCurrentItem()
	{
		// If item1 is not active, item2's type is returned whether or not item2 is active.
		if (item1 != null && item1.Active())
			return item1.myItemType;
		else if (item2 != null)
			return item2.myItemType;
		else
			return ItemType.none;
	}

	//returns the specific item in one of the item slots
	public ItemType GetItem(ItemSlot item)
	{
		if (item == ItemSlot.item1)
			return item1Type;
		else
			return item2Type;
	}

	public ArmInteraction GetArmInteraction()
	{
		if (item1 != null && item1.Active())
			return item1.GetArmInteraction();
		if (item2 != null && item2.Active())
			return item2.GetArmInteraction();
		return ArmInteraction.swing;
	}

	//When you switch items, make a call to the ArmAnimator to determine which things to set to active and equipped. 
	public void SwitchItems()
	{
		// The first branch equips item1. It runs when item2 is active, or when item1 exists, is
		// inactive and item2 is absent or inactive. The second branch equips item2 and needs
		// hasBackpack, so without a backpack only item1 is ever equipped here.
		if ((item2 != null && item2.Active()) || (item1 != null && !item1.Active() && (item2 == null || (item2 != null && !item2.Active()))))
		{
			if (item1 != null)
				armMovement.SetSwing(item1.Equip(gameObject, weaponPoint));
			if (item2 != null)
				item2.Unequip();
			switchSound.Play();
		}
		else if (hasBackpack)
		{
			if (item1 != null)
				item1.Unequip();
			if (item2 != null)
				armMovement.SetSwing(item2.Equip(gameObject, weaponPoint));
			switchSound.Play();
		}
	}

	//Equips the item in the given slot and unequips the other one.
	public void SwitchItems(ItemSlot item)
	{
		if (item == ItemSlot.item2)
		{
			if (item1 != null)
				item1.Unequip();
			if (item2 != null)
				armMovement.SetSwing(item2.Equip(gameObject, weaponPoint));
		}
		else if (item == ItemSlot.item1)
		{
			if (item1 != null)
				armMovement.SetSwing(item1.Equip(gameObject, weaponPoint));
			if (item2 != null)
				item2.Unequip();
		}
	}
	
	//grabs a new item from the factory and puts it in the given slot
	public void SetItem(ItemType item, ItemSlot slot)
	{
		switch (slot)
		{
			case ItemSlot.item1:
			{
				// The previous item object is destroyed before the slot is refilled.
				if (item1 != null)
					Destroy(item1.gameObject);
				// The requested type is recorded even if the factory returns no item, so GetItem
				// and the loadout report it.
				item1Type = item;
				item1 = ItemFactory.GetItem(item);
				if (item1 != null)
					item1.myItemType = item;
				SwitchItems();
				SwitchItems();
				SendLoadoutInfo();
				break;
			}
			case ItemSlot.item2:
			{
				if (item2 != null)
					Destroy(item2.gameObject);
				item2Type = item;
				item2 = ItemFactory.GetItem(item);
				if (item2 != null)
					item2.myItemType = item;
				SwitchItems();
				SwitchItems();
				SendLoadoutInfo();
				break;
			}
		}
	}

	//When you open the menu and change your equipped items, call for the server to change those slots.
	public void SendLoadoutInfo()
	{
		if (isLocalPlayer)
		{
			// Defaults to slot 0 when neither item is active.
			int whichItemActive = 0;
			if (item1 != null && item1.Active())
			{
				whichItemActive = 0;
			}
			else if (item2 != null && item2.Active())
			{
				whichItemActive = 1;
			}
			// For an int-backed enum, GetHashCode yields its underlying value, which is what the
			// server receives.
			NetworkManagerBehavior.myPlayerNetworking.CallCmdSendLoadoutItems(item1Type.GetHashCode(), item2Type.GetHashCode(), whichItemActive);
		}
	}

	/// <summary>
	/// Uses the same slot choice as GetCurrentItem: item2 acts whenever item1 is not active.
	/// </summary>
	public void DoItemAction()
	{
		if (canUseArms)
		{
			//if item == null then nothing happens.
			if (item1 != null && item1.Active())
			{
				item1.Action();
			}
			else if (item2 != null)
			{
				item2.Action();
			}
		}
	}

	/// <summary>
	/// Not gated on canUseArms, so the release still reaches the item after the arms become
	/// unusable.
	/// </summary>
	public void DoItemActionUp()
	{
		if (item1 != null && item1.Active())
			item1.ActionUp();
		else if (item2 != null)
			item2.ActionUp();
	}


	/// <summary>
	/// Acts as a toggle: it grabs when not holding and pickups are allowed, and otherwise releases.
	/// After a release it restarts the 0.5 s cooldown, so an immediate repeat call does not grab
	/// again.
	/// </summary>
	public void HandleTorpedo(GameObject torpedoType, GameObject dispenserId)
	{
		if (!holdingTorpedo)
		{
			if (canPickUpObject)
			{
				GrabTorpedo(torpedoType, dispenserId);
			}
		}
		else if (!justPickedUpObject)
		{
			ReleaseTorpedo(dispenserId);
			PickUpObject();
		}
	}

	public void GrabTorpedo(GameObject torpedoType, GameObject dispenserNetworkId)
	{
		if (holdingTorpedo || !canUseArms)
		{
			return;
		}

		// Only sends the request. holdingTorpedo is not changed by this method.
		NetworkManagerBehavior.myPlayerNetworking.CallCmdGrabTorpedo(NetworkManagerBehavior.myLocalPlayer,
			dispenserNetworkId);
		PickUpObject();
	}

	public void ReleaseTorpedo(GameObject dispensorNetworkId)
	{
		NetworkManagerBehavior.myPlayerNetworking.CallCmdReleaseTorpedoAndDstroyFromClient(
			NetworkManagerBehavior.myLocalPlayer, dispensorNetworkId);
		// Cleared locally right after the request, without waiting for the server.
		holdingTorpedo = false;
	}

	//Grabs whatever is stored from the past time, sets it to the equipped items. Localplayer only because everyone else still stores the items for cutscenes.
	private void InitializeLoadout()
	{
		Debug.Log("Initializing loadout");
		// Each SetItem also sends its own loadout update. The last call reports both slots once
		// they are filled.
		SetItem(LoadoutBehavior.saveItem1, ItemSlot.item1);
		SetItem(LoadoutBehavior.saveItem2, ItemSlot.item2);
		SendLoadoutInfo();
		canDisarm = true;
		Debug.Log("Finished initializing loadout");
	}


	/*
	 * Removes the local player's items while the arms can't be used, and gives them back
	 * once the arms are free again.
	 */
	private IEnumerator DisarmPlayer(ItemType itemOne, ItemType itemTwo)
	{
		// Clearing through SetItem(none) also sends the empty loadout to the server. The loop then
		// polls once per frame until the arms are free and restores the captured types.
		if (isLocalPlayer)
		{
			SetItem(ItemType.none, ItemSlot.item1);
			SetItem(ItemType.none, ItemSlot.item2);
			while (!canUseArms)
			{
				//hold until the arms are free again.
				yield return null;
			}
			SetItem(itemOne, ItemSlot.item1);
			SetItem(itemTwo, ItemSlot.item2);
		}

		// Non-local players come straight here, so for them the routine only lasts one frame.
		yield return null;
		myDisarmRoutine = null;
	}
	
	/// <summary>
	/// Returns the recorded types, which are none while DisarmPlayer has the player disarmed.
	/// </summary>
	public LoadoutStruct GetPlayerLoadout()
	{
		LoadoutStruct loadout = new LoadoutStruct(item1Type, item2Type);
		return loadout;
	}

	public struct LoadoutStruct
	{
		public ItemType itemType1;
		public ItemType itemType2;

		public LoadoutStruct(ItemType type1, ItemType type2)
		{
			itemType1 = type1;
			itemType2 = type2;
		}
	}
}
