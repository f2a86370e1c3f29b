/*
 * Runs one networked shop case that sells a single randomly picked pickup, which a player buys by
 * holding the interact key to pay gold in installments, or gets by breaking the case. On the
 * server, GetMyShopIndex picks an item type and prefab from the pickup manager and publishes the
 * prefab's list index in itemIndex. The SetMyItem hook on every peer then resolves that prefab,
 * places its sprite and derives the price from the player count. ReplaceTriggerFunctions checks
 * each frame whether the local player is inside the case and sends access, release and payment
 * commands through the local player's networking object. Breaking the case calls CasePaid, which
 * spawns the item on the server and sets paid; the paid hook then removes the collider on the
 * case's health controller child.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Linq;

public partial class ShopCaseBehavior : NetworkBehaviour {
	/// <summary>
	/// Shared by every shop case so that SelectItemIndex reads the other cases' indices inside one
	/// lock.
	/// </summary>
	public static object lockObj = new object();
	public SpriteRenderer mySpriteRenderer;
	public SpriteRenderer spawnPointRenderer;

	/// <summary>
	/// Set by RespondToSetMyItem to the sprite's pivot offset from its centre, in pixels.
	/// </summary>
	public float XpixelOffset;
	public float YpixelOffset;

	[Header("Control Options")]
	public float timeBetweenPayments;

	[Header("Shop Rigging")]
	public Text priceText;
	/// <summary>
	/// Counted together with the shop's own items when SelectItemIndex draws an index.
	/// </summary>
	public CivilizationShopItem[] itemsIndependentOfCiv;
	public CivilizationShop[] shops;

	[System.Serializable]
	public partial class CivilizationShop {
		/// <summary>
		/// Matched by position rather than by this field: GetMyShopIndex takes
		/// shops[currentWaterType - 1].
		/// </summary>
		public GlobalStats.WaterType layer;
		public CivilizationShopItem[] items;

		public Sprite shopSprite, brokenShopSprite;
		public Vector3 priceTextOffset;
	}

	[System.Serializable]
	public partial class CivilizationShopItem {
		public int price;
		public GameObject item;
	}

	public AudioSource breakSound, purchaseSound;
	public Text itemNameText;

	public enum ShopItemType {
		SUBUPGRADE, WEAPONSWAP, TORPEDOMOD, PLAYERUPGRADE, MERCENARY, HANDHELDITEM, CONSUMABLE, UNASSIGNED
	}


	[Header("Networking Variables")]
	[SyncVar]
	public bool inUse;
	[SyncVar]
	public int currentPrice;
	/// <summary>
	/// The hook runs on clients when the index arrives, and the Network setter also runs it locally
	/// on a host. -1 means no item yet, and the hook ignores negative values.
	/// </summary>
	[SyncVar(hook = "SetMyItem")]
	int itemIndex = -1;
	[SyncVar(hook = "PaidCaseCallback")]
	public bool paid;
	[SyncVar]
	public GameObject playerUsing;
	private NetworkInstanceId ___playerUsingNetId;

	/// <summary>
	/// Set once in the static constructor and sent with every CaseBroken RPC so that clients route
	/// it to InvokeRpcRpcCaseBroken.
	/// </summary>
	private static int kRpcRpcCaseBroken;

	public GameObject highlight;
	public GameObject itemNameObj;
	/// <summary>
	/// ULPoint and BRPoint are opposite corners of the area that ReplaceTriggerFunctions scans for
	/// the local player.
	/// </summary>
	public GameObject ULPoint;
	public GameObject BRPoint;
	public GameObject botImageObject;
	GameObject botObjInstance;
	GameObject chosenItemPrefab;
	List<GameObject> myItemListInPickupManager;
	GameObject currentPlayer;

	/// <summary>
	/// Starts very large so that holding Interact cannot pay until a successful request resets it
	/// to timeBetweenPayments.
	/// </summary>
	float timeBeforePurchase = int.MaxValue;

	/// <summary>
	/// These base prices are divided by the player-count multiplier in RespondToSetMyItem, so they
	/// are not the prices shown.
	/// </summary>
	public int subUpgradePrice = 1650;
	public int weaponSwapPrice = 2000;
	public int torpedoModPrice = 1800;
	public int playerUpgradePrice = 1000;
	public int mercenaryPrice = 6500;
	public int handheldItemPrice = 750;
	public int consumablePrice = 750;

	public delegate void ShopBrokenEvent();
	/// <summary>
	/// Static, so it is shared by all cases. Any case clears it when the game ends.
	/// </summary>
	public static event ShopBrokenEvent OnShopBroken;

	[SyncVar]
	public ShopItemType myItemType = ShopItemType.UNASSIGNED;

	public int originalPrice;

	bool configuredMyShop;
	CivilizationShop myShop;
	CivilizationShopItem myItem;
	bool foundMyPlayer;
	int playerLayer;

	private void Awake () {
		// Unsubscribed in OnDestroy, so a destroyed case is not called when the game ends.
		NetworkManagerBehavior.OnGameEnd += AllEventsNull;
	}

	// Use this for initialization
	void Start () {
		// A bitmask rather than a layer number, because OverlapAreaAll in ReplaceTriggerFunctions
		// takes a mask.
		playerLayer = 1 << LayerMask.NameToLayer("Player");
		if (NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer) {
			// On the server the case starts with its own GameObject in playerUsing. Update clears
			// inUse whenever that value is present.
			playerUsing = gameObject;
		}

		// Both coroutines poll until their dependencies exist, so Start can launch them before the
		// game controller is ready.
		StartCoroutine(GetMyShopIndex());
		StartCoroutine(ReplaceTriggerFunctions());
	}

	public override void OnStartClient() {
        base.OnStartClient();
        // fix for edge case where the client entered the area before the sync-var arrived, thus not triggering a callback.
        PaidCaseCallback(paid);
    }

	private void OnDestroy () {
		NetworkManagerBehavior.OnGameEnd -= AllEventsNull;
		// Stops the trigger loop and any pending item setup, so they cannot touch destroyed
		// components.
		CancelInvoke();
		StopAllCoroutines();
	}

	public static void ClearAllStatics () {
		OnShopBroken = null;
	}

	void AllEventsNull() {
		ClearAllStatics();
	}

	IEnumerator GetMyShopIndex () {
		// Waits for the controller and then for a nonzero water type, because a zero type would
		// index shops at -1.
		while (GameControllerBehavior.AIDM == null) {
			yield return null;
		}
		while (GameControllerBehavior.AIDM.currentWaterType == 0) {
			yield return null;
		}

		myShop = shops[GameControllerBehavior.AIDM.currentWaterType - 1];
		mySpriteRenderer.sprite = myShop.shopSprite;
		configuredMyShop = true;

		if(NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer) {
			// Three tries with a widening search. Twice the type is drawn from those no other case
			// uses, then from all types. If all three fail, a backpack is used as a handheld item.
			ConfigureMyItemType(true);
			ConfigureItemPrefabAndList();
			if (chosenItemPrefab == null) {
				ConfigureMyItemType(true);
				ConfigureItemPrefabAndList();
				if (chosenItemPrefab == null) {
					ConfigureMyItemType(false);
					ConfigureItemPrefabAndList();
					if (chosenItemPrefab == null) {
						chosenItemPrefab = GameControllerBehavior.pickupManager.backpackPrefab;
						myItemListInPickupManager = GameControllerBehavior.pickupManager.allHandheldItemPickups;
						myItemType = ShopItemType.HANDHELDITEM;
					}
				}
			}
			// Only the index is synced, so clients must hold the same pickup-manager lists in the
			// same order to resolve the same prefab.
			int indexOfItem = GetIndexOfMyItemFromPickupManager(myItemListInPickupManager);

			if (indexOfItem < 0) {
				Debug.LogError("ShopCaseBehavior was never able to get an index above zero for its item. This shop case will be nonfunctional!!");
			} else {
				NetworkitemIndex = indexOfItem;
			}
		}
	}

	/// <summary>
	/// Returns -1 if the list or the prefab is null, or if the prefab is not in the list.
	/// </summary>
	int GetIndexOfMyItemFromPickupManager (List<GameObject> pickupManagerList) {
		int indexOfItem = -1;
		if (pickupManagerList != null) {
		 	if (chosenItemPrefab != null) {
				indexOfItem = pickupManagerList.IndexOf(chosenItemPrefab);
			}
		}
		return indexOfItem;
	}

	void ConfigureMyItemType(bool excludeTypesAlreadyInUse = true) {
		List<ShopItemType> possibleTypes = new List<ShopItemType>();
		possibleTypes.Add(ShopItemType.CONSUMABLE);
		possibleTypes.Add(ShopItemType.HANDHELDITEM);
		possibleTypes.Add(ShopItemType.MERCENARY);
		possibleTypes.Add(ShopItemType.PLAYERUPGRADE);
		possibleTypes.Add(ShopItemType.SUBUPGRADE);
		possibleTypes.Add(ShopItemType.WEAPONSWAP);
		possibleTypes.Add(ShopItemType.TORPEDOMOD);

		if (excludeTypesAlreadyInUse) {
			ShopCaseBehavior[] allShopCases = FindObjectsOfType<ShopCaseBehavior>();
			foreach (ShopCaseBehavior shopCase in allShopCases) {
				// Each case's current type is removed, including UNASSIGNED, which is not in the
				// list. With four other cases holding four distinct types, only three remain to
				// draw from.
				possibleTypes.Remove(shopCase.myItemType);
			}
		}

		int randIndex = Random.Range(0, possibleTypes.Count);
		myItemType = possibleTypes[randIndex];
	}

	void ConfigureItemPrefabAndList() {
		PickupManagerBehavior pickupManager = GameControllerBehavior.pickupManager;

		switch (myItemType) {
		case ShopItemType.CONSUMABLE:
			chosenItemPrefab = pickupManager.GetRandomConsumableSupply(false, true);
			myItemListInPickupManager = pickupManager.allConsumableSupplies;
			break;
		case ShopItemType.HANDHELDITEM:
			// Lowers the backpack chance as more players own one. With 4 players and 1 backpack,
			// (4 - 1) / 4 = 0.75, times 0.75 gives 0.5625. If every player has one, the value is
			// 0.
			int number_of_backpacks = 0;
			foreach (GameObject player in NetworkManagerBehavior.allPlayersInGame) {
				HandleWeapons hw = player.GetComponent<HandleWeapons>();
				if (hw != null && hw.hasBackpack) {
					number_of_backpacks++;
				}
			}
			// Clamped to at least 1 so that an empty player list does not divide by zero.
			float num_players = Mathf.Max((float)NetworkManagerBehavior.allPlayersInGame.Count, 1f);
			float prob_players_have_backpacks = (num_players - number_of_backpacks) / num_players;
			prob_players_have_backpacks *= 0.75f;
			chosenItemPrefab = pickupManager.GetRandomUsableHandheldItem(true, true, prob_players_have_backpacks);
			myItemListInPickupManager = pickupManager.allHandheldItemPickups;
			break;
		case ShopItemType.MERCENARY:
			chosenItemPrefab = pickupManager.GetMercenary();
			myItemListInPickupManager = pickupManager.allMercenaries;
			break;
		case ShopItemType.PLAYERUPGRADE:
			chosenItemPrefab = pickupManager.GetRandomUsablePotion(false, true);
			myItemListInPickupManager = pickupManager.allPotions;
			break;
		case ShopItemType.SUBUPGRADE:
			chosenItemPrefab = pickupManager.GetRandomUsableSubUpgrade(true, true);
			myItemListInPickupManager = pickupManager.allSubUpgrades;
			break;
		case ShopItemType.TORPEDOMOD:
			chosenItemPrefab = pickupManager.GetRandomUsableTorpUpgrade(true, true);
			myItemListInPickupManager = pickupManager.allTorpUpgrades;
			break;
		case ShopItemType.WEAPONSWAP:
			chosenItemPrefab = pickupManager.GetRandomWeaponSwap(true, true);
			myItemListInPickupManager = pickupManager.allExteriorWeaponSwaps;
			break;
		}
	}

	protected virtual void Update(){
		if(foundMyPlayer && !inUse) {
			highlight.SetActive (true);
			itemNameObj.SetActive (true);

			// Shows the display name when the prefab has ItemDisplayName, and otherwise the
			// prefab's object name.
			if(chosenItemPrefab.GetComponent<ItemDisplayName>() != null) {
				itemNameText.text = chosenItemPrefab.GetComponent<ItemDisplayName>().displayName;
			}else {
				itemNameText.text = chosenItemPrefab.name;	
			}			
		}else{
			highlight.SetActive (false);
			itemNameObj.SetActive (false);
		}

		// Only the server writes this SyncVar. Here it releases a case whose playerUsing still
		// points at itself.
		if (NetworkManagerBehavior.myPlayerNetworking.isServer && playerUsing == gameObject && inUse) {
			inUse = false;
		}

		priceText.text = currentPrice.ToString();
	}

	/// <summary>
	/// Raises OnShopBroken only on the server, and only when something is subscribed.
	/// </summary>
	public static void CallShopCaseDestroyed () {
		if(OnShopBroken != null && NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer) {
			OnShopBroken ();
		}
	}

	public void CaseBroken () {
		// Price zero marks a case that is already broken, so this body runs at most once per case.
		// Zeroing the price first also stops the payment loop, which requires a price above zero.
		if (NetworkManagerBehavior.myPlayerNetworking.isServer && currentPrice > 0) {
			NetworkcurrentPrice = 0;
			// Spawns the item for free before clients are told the case broke.
			CasePaid();
			CallRpcCaseBroken ();

			if(OnShopBroken != null) {
				OnShopBroken ();
			}
		}
	}

	[ClientRpc]
	void RpcCaseBroken () {
		if(priceText != null) {
			priceText.gameObject.SetActive (false);
		}else {
			Debug.LogError ("Text priceText was null when running ShopCaseBehavior.RpcCaseBroken()");				
		}

		if (breakSound != null) {
			breakSound.Play ();
		} else {
			Debug.LogError ("AudioSource breakSound was null when running ShopCaseBehavior.RpcCaseBroken()");	
		}

		if(spawnPointRenderer != null) {
			spawnPointRenderer.gameObject.SetActive (false);
		}else {
			Debug.LogError ("GameObject spawnPointRenderer was null when running ShopCaseBehavior.RpcCaseBroken()");
		}

		// myShop is set by GetMyShopIndex on every peer, and this RPC can only follow item setup.
		if(mySpriteRenderer != null && myShop.brokenShopSprite != null) {
			mySpriteRenderer.sprite = myShop.brokenShopSprite;		
		}else {
			Debug.LogError ("Either SpriteRenderer mySpriteRenderer or Sprite brokenShopSprite was null when running ShopCaseBehavior.RpcCaseBroken()");
		}
	}

	/// <summary>
	/// Needs myItem, which only RespondToSetMyItem creates, and NetworkServer.Spawn, so it only
	/// works on the server after the item is resolved.
	/// </summary>
	public void CasePaid() {
		if (botObjInstance != null) { botObjInstance.SetActive(false); }
		GameObject spawnGO = Instantiate (
			                     myItem.item, 
			                     spawnPointRenderer.transform.position, 
			                     Quaternion.identity);
		ItemPickupBehavior ipb = spawnGO.GetComponent<ItemPickupBehavior>();
		// Both pickup kinds get showDeadBody cleared. An object with neither component is still
		// spawned unchanged.
		if (ipb != null) {
			ipb.showDeadBody = false;
		}
		BackpackPickupBehavior bpb = spawnGO.GetComponent<BackpackPickupBehavior>();
		if (bpb != null) {
			bpb.showDeadBody = false;
		}
		NetworkServer.Spawn (spawnGO);
		NetworkManagerBehavior.myPlayerNetworking.CallCmdReleaseShopCaseAccess(gameObject);
		// Setting paid through the property runs PaidCaseCallback here on a host and then on
		// clients through the SyncVar hook.
		Networkpaid = true;
	}

	/// <summary>
	/// Draws up to 100 random indices and keeps the first one that no other case holds. If every
	/// draw collides, the last draw is returned anyway. Returns -1 when no items are configured.
	/// </summary>
	int SelectItemIndex (CivilizationShop shop) {
		int randIndex = 0;
		lock (lockObj) {
			ShopCaseBehavior[] allShopCases = GameObject.FindObjectsOfType<ShopCaseBehavior>();
			int numCases = shop.items.Length + itemsIndependentOfCiv.Length;
			if (numCases == 0) {
				Debug.LogError("Trying to select an item for the shop but no items have been rigged");
				return -1;
			}
			for (int i = 0; i < 100; i++) {
				randIndex = UnityEngine.Random.Range(0, numCases);
				bool chosenValue = true;
				foreach(ShopCaseBehavior obj in allShopCases) {
					if(obj == this) continue;
					if(obj.itemIndex == randIndex) {
						chosenValue = false;
					}
				}
				if(chosenValue) {
					break;
				}
			}
		}
		return randIndex;
	}

	void SetMyItem (int index) {
		if (index >= 0) {
			StartCoroutine(RespondToSetMyItem(index));
		}
	}

	/// <summary>
	/// Runs on server and clients. It waits for the water type, for this peer's own GetMyShopIndex
	/// to configure myShop, and for the synced myItemType and the pickup manager, because the hook
	/// can fire before any of these exist.
	/// </summary>
	IEnumerator RespondToSetMyItem(int index) {
		while (GameControllerBehavior.AIDM == null) {
			yield return null;
		}
		while (GameControllerBehavior.AIDM.currentWaterType == 0) {
			yield return null;
		}

		while (myShop == null) {
			yield return null;
		}
		while (!configuredMyShop) {
			yield return null;
		}
		while (myItemType == ShopItemType.UNASSIGNED) {
			yield return null;
		}

		while (GameControllerBehavior.pickupManager == null) {
			yield return null;
		}

		while (index < 0) {
			yield return null;
		}

		// Used only if myItemType matches none of the cases below.
		int price = 1000;
		PickupManagerBehavior pickupManager = GameControllerBehavior.pickupManager;
		switch (myItemType) {
		case ShopItemType.CONSUMABLE:
			myItemListInPickupManager = pickupManager.allConsumableSupplies;
			price = consumablePrice;
			break;
		case ShopItemType.HANDHELDITEM:
			myItemListInPickupManager = pickupManager.allHandheldItemPickups;
			price = handheldItemPrice;
			break;
		case ShopItemType.MERCENARY:
			myItemListInPickupManager = pickupManager.allMercenaries;
			price = mercenaryPrice;
			break;
		case ShopItemType.PLAYERUPGRADE:
			myItemListInPickupManager = pickupManager.allPotions;
			price = playerUpgradePrice;
			break;
		case ShopItemType.SUBUPGRADE:
			myItemListInPickupManager = pickupManager.allSubUpgrades;
			price = subUpgradePrice;
			break;
		case ShopItemType.TORPEDOMOD:
			myItemListInPickupManager = pickupManager.allTorpUpgrades;
			price = torpedoModPrice;
			break;
		case ShopItemType.WEAPONSWAP:
			myItemListInPickupManager = pickupManager.allExteriorWeaponSwaps;
			price = weaponSwapPrice;
			break;
		}

		// An index outside the list is logged and chosenItemPrefab is left unchanged.
		if (index < myItemListInPickupManager.Count) {
			chosenItemPrefab = myItemListInPickupManager[index];			
		}else {
			Debug.LogError("ShopCaseBehavior attempted to access an out-of-bounds index in the pickpu manager.");
		}

		myItem = new CivilizationShopItem ();
		myItem.item = chosenItemPrefab;
		myItem.price = price;

		// Items whose name contains "NPC" get the bot image instead of their own sprite, and the
		// spawn-point sprite is hidden.
		if (myItem.item.name.Contains ("NPC")) {
			botObjInstance = Instantiate (botImageObject, this.transform);
			botObjInstance.transform.position = spawnPointRenderer.transform.position;
			spawnPointRenderer.gameObject.SetActive (false);
		} else {
			SpriteRenderer mySR = myItem.item.GetComponent<SpriteRenderer>();
			Sprite flatSprite;
			if (mySR != null) {
				 flatSprite = mySR.sprite;
			}else {
				flatSprite = myItem.item.GetComponentInChildren<SpriteRenderer>().sprite;
			}

			if (flatSprite != null) {
				// Offset of the pivot from the sprite's centre, in pixels. For a 32x32 sprite with
				// its pivot at (16, 0): xmax = 0 and ymax = -16, so the renderer moves down by 16
				// / 200 = 0.08 units and is not moved sideways.
				float ymax = flatSprite.pivot.y - flatSprite.rect.height/2f;
				float xmax = flatSprite.pivot.x - flatSprite.rect.width/2f;

				XpixelOffset = xmax;
				YpixelOffset = ymax;
				spawnPointRenderer.sprite = flatSprite;
				Vector3 originalPosition = spawnPointRenderer.gameObject.transform.localPosition;

				float xShift = originalPosition.x - (xmax * -1)/200f;
				float yShift = originalPosition.y - (ymax * -1)/200f;

				spawnPointRenderer.gameObject.transform.localPosition = new Vector3(xShift, yShift, originalPosition.z);
				
			}else {
				Debug.LogError("NullReferenceException: ShopCaseBehavior.RespondToMyItemType failed to find a sprite for the chosen item: " + myItem.item);
			}
		}

		int max_players = Mathf.Max(NetworkManagerBehavior.allPlayersInGame.Count, 1);
		// With 4 players the multiplier is 1 and the base price stands. With 2 players a 6500
		// mercenary costs 6500 / 2 = 3250, and a translation book doubles the multiplier, giving
		// 1625.
		float percentageMultiplier = 4f / max_players;
		if (AnyPlayerHasTranslationBook()) {
			percentageMultiplier *= 2f;
		}
		originalPrice = Mathf.RoundToInt(myItem.price / percentageMultiplier);
		priceText.text = originalPrice.ToString();
		// Adds the shop's offset on every run, so the text moves again each time the hook fires.
		priceText.transform.position = priceText.transform.position + myShop.priceTextOffset;

		// Every peer derives the same originalPrice, but only the server publishes it as
		// currentPrice, which is the amount that counts down.
		if (NetworkManagerBehavior.myPlayerNetworking.isServer) {
			NetworkcurrentPrice = originalPrice;
		}
	}

	public void SetCurrentPlayer (GameObject player) {
		// Sets the local field directly instead of going through NetworkinUse, so the change is
		// not marked for syncing from here.
		inUse = player != null;
		currentPlayer = player;
	}

	void LateUpdate () {
		if (priceText != null) {
			priceText.text = currentPrice.ToString ();
		}
	}

	void PaidCaseCallback (bool paidVal) {
		// The hook receives the new value, so it assigns the field itself. OnStartClient also
		// calls this with the value already synced.
		paid = paidVal;

		if (paidVal) {
			if (spawnPointRenderer != null) { 
				spawnPointRenderer.sprite = null; 
			}
			ShopCaseHealthController hc = gameObject.GetComponentInChildren<ShopCaseHealthController>();
			if (hc != null) {
				Collider2D coll = hc.GetComponent<Collider2D>();
				if (coll != null) {
					// Removes the collider from the health controller child. The case object and
					// its sprite stay in place.
					Destroy(coll);
				}
			}
		}
	}

	IEnumerator ReplaceTriggerFunctions() {
		while (true) {
			// Resets the flag each frame, so foundMyPlayer is true only for a frame in which the
			// local player overlapped the area.
			foundMyPlayer = false;
			
			highlight.SetActive (false);
			itemNameObj.SetActive (false);


			if(NetworkManagerBehavior.myLocalPlayer != null) {
				Collider2D[] touchedColliders = Physics2D.OverlapAreaAll(ULPoint.transform.position, BRPoint.transform.position, playerLayer);
				if (touchedColliders != null && touchedColliders.Length > 0) {
					foreach(Collider2D coll in touchedColliders) {
						if (coll.gameObject == NetworkManagerBehavior.myLocalPlayer) {
							foundMyPlayer = true;
						}
					}
					// The local player holds the case but has left the area while others remain in
					// it, so access is given up.
					if (inUse && playerUsing == NetworkManagerBehavior.myLocalPlayer && !foundMyPlayer) {
						NetworkManagerBehavior.myPlayerNetworking.CallCmdReleaseShopCaseAccess (gameObject);
					}
				} else {
					// No player is in the area at all. Only the server releases a case that is
					// still marked in use.
					if (inUse && NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer) {
						NetworkManagerBehavior.myPlayerNetworking.CallCmdReleaseShopCaseAccess (gameObject);
					}
				}
				
				if(!inUse){
					if ( foundMyPlayer && currentPrice > 0 ) {
						highlight.SetActive (true);
						itemNameObj.SetActive (true);

						if(chosenItemPrefab.GetComponent<ItemDisplayName>() != null) {
							itemNameText.text = chosenItemPrefab.GetComponent<ItemDisplayName>().displayName;
						}else {
							itemNameText.text = chosenItemPrefab.name;	
						}

						if (hardInput.GetKeyDown("Interact") &&
							!ChatBoxSwitch.isChatting) {
							// Only requests access. The server's reply arrives later as inUse and
							// playerUsing, and the timer starts a full interval before the first
							// payment.
							NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestShopCaseAccess(NetworkManagerBehavior.myLocalPlayer, gameObject);
							timeBeforePurchase = timeBetweenPayments;
						}
					}
				}else if (foundMyPlayer && playerUsing == NetworkManagerBehavior.myLocalPlayer){
					// Holding Interact counts the timer down each frame. Letting go, opening chat
					// or a zero price releases the case.
					if (hardInput.GetKey("Interact") && !ChatBoxSwitch.isChatting && currentPrice > 0) {
						if (timeBeforePurchase > 0) {
							timeBeforePurchase -= Time.deltaTime;
						}else {
							// Each installment is a tenth of the original price, capped by the
							// player's gold. With an originalPrice of 3250 and 200 gold, 200 is
							// paid. With no gold, the timer resets and nothing is sent.
							int gold_spent = Mathf.Min(GoldControllerBehavior.gold, originalPrice / 10);
							timeBeforePurchase = timeBetweenPayments;
							if (gold_spent > 0) {
								purchaseSound.Play();
								NetworkManagerBehavior.myPlayerNetworking.CallCmdPayCase(NetworkManagerBehavior.myLocalPlayer, gameObject, gold_spent);
							}
						}						
					} else {
						NetworkManagerBehavior.myPlayerNetworking.CallCmdReleaseShopCaseAccess(gameObject);
					}
				}
			}

			yield return null;
		}
	}

	bool AnyPlayerHasTranslationBook () {
		// Player characters are checked in both item slots. A crew member without
		// PlayerIdentification is checked through NPC_Module_Weapons, using only its first item.
		foreach (GameObject player in NetworkManagerBehavior.crewMembers) {
			if (player != null) {
				PlayerIdentification playerdata = player.GetComponent<PlayerIdentification>();
				NPC_Module_Weapons npc_hw = player.GetComponent<NPC_Module_Weapons>();
				if (playerdata != null) {
					if (playerdata.item1 == ItemType.translationBook || playerdata.item2 == ItemType.translationBook) {
						return true;
					}
				} else if (npc_hw != null && npc_hw.item1Type == ItemType.translationBook) {
					return true;
				}
			}
		}

		return false;
	}
	public bool NetworkinUse {
		get {
			return inUse;
		}
		set {
			// Marks dirty bit 1 so that the next serialization sends inUse to clients.
			SetSyncVar(value, ref inUse, 1u);
		}
	}

	public int NetworkcurrentPrice {
		get {
			return currentPrice;
		}
		set {
			SetSyncVar(value, ref currentPrice, 2u);
		}
	}

	public int NetworkitemIndex {
		get {
			return itemIndex;
		}
		set {
			// On a host the hook would otherwise not run for its own change, so it is called
			// directly. The guard stops the hook from reentering this setter.
			if (NetworkServer.localClientActive && !syncVarHookGuard) {
				syncVarHookGuard = true;
				SetMyItem(value);
				syncVarHookGuard = false;
			}
			SetSyncVar(value, ref itemIndex, 4u);
		}
	}

	public bool Networkpaid {
		get {
			return paid;
		}
		set {
			if (NetworkServer.localClientActive && !syncVarHookGuard) {
				syncVarHookGuard = true;
				PaidCaseCallback(value);
				syncVarHookGuard = false;
			}
			SetSyncVar(value, ref paid, 8u);
		}
	}

	public GameObject NetworkplayerUsing {
		get {
			return playerUsing;
		}
		set {
			// Syncs the object by reference, and ___playerUsingNetId holds its network id for
			// serialization.
			SetSyncVarGameObject(value, ref playerUsing, 32u, ref ___playerUsingNetId);
		}
	}

	protected static void InvokeRpcRpcCaseBroken(NetworkBehaviour obj, NetworkReader reader) {
		// The RPC is meant for clients. When no client is active, it logs an error and does
		// nothing.
		if (!NetworkClient.active) {
			Debug.LogError("RPC RpcCaseBroken called on server.");
			return;
		}
		((ShopCaseBehavior)obj).RpcCaseBroken();
	}

	public void CallRpcCaseBroken() {
		// Only the server may send this RPC. The message carries the registered RPC id and this
		// object's netId so that each client can find the instance.
		if (!NetworkServer.active) {
			Debug.LogError("RPC Function RpcCaseBroken called on client.");
			return;
		}
		NetworkWriter networkWriter = new NetworkWriter();
		networkWriter.Write((short)0);
		networkWriter.Write((ushort)2);
		networkWriter.WritePackedUInt32((uint)ShopCaseBehavior.kRpcRpcCaseBroken);
		networkWriter.Write(GetComponent<NetworkIdentity>().netId);
		SendRPCInternal(networkWriter, 0, "RpcCaseBroken");
	}

	static ShopCaseBehavior() {
		ShopCaseBehavior.kRpcRpcCaseBroken = 1742196551;
		// Maps incoming messages with kRpcRpcCaseBroken to InvokeRpcRpcCaseBroken for this type.
		NetworkBehaviour.RegisterRpcDelegate(typeof(ShopCaseBehavior), ShopCaseBehavior.kRpcRpcCaseBroken, new NetworkBehaviour.CmdDelegate(ShopCaseBehavior.InvokeRpcRpcCaseBroken));
		NetworkCRC.RegisterBehaviour("ShopCaseBehavior", 0);
	}
}
