/*
 * Holds prefab lists for each pickup category, hands out random prefabs from them, and registers
 * itself as GameControllerBehavior.pickupManager in Start. Category getters keep only prefabs
 * whose PickupParent reports usable and can drop the one handed out last for that category. They
 * then pick at random and remember the result, yielding failsafeRubyPile or null when nothing
 * remains. GetAnyUsableSubRelatedUpgrade layers a fallback across the sub upgrade, weapon swap and
 * torpedo lists until something non-null comes out.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class PickupManagerBehavior : MonoBehaviour 
{
	public List<GameObject> allSubUpgrades;
	public List<GameObject> allTorpUpgrades;
	public List<GameObject> allExteriorWeaponSwaps;
	public List<GameObject> allConsumableSupplies;
	public List<GameObject> allHandheldItemPickups;
	public List<GameObject> allPotions;
	public List<GameObject> allTrash;
	public List<GameObject> allMercenaries;
	public GameObject backpackPrefab;
	public GameObject failsafeRubyPile;
	private GameObject lastSubUpgrade;
	private GameObject lastTorpUpgrade;
	private GameObject lastExteriorWeaponSwap;
	private GameObject lastConsumableSupply;
	private GameObject lastHandheldItem;
	private GameObject lastPotion;
	private GameObject lastTrash;
	private GameObject lastItemGenerated;

	/// <summary>
	/// Starts every list empty so the getters can iterate them even when none are assigned.
	/// </summary>
	public PickupManagerBehavior()
	{
		allSubUpgrades = new List<GameObject>();
		allTorpUpgrades = new List<GameObject>();
		allExteriorWeaponSwaps = new List<GameObject>();
		allConsumableSupplies = new List<GameObject>();
		allHandheldItemPickups = new List<GameObject>();
        allPotions = new List<GameObject>();
		allTrash = new List<GameObject>();
		allMercenaries = new List<GameObject>();
	}

	// Use this for initialization
	void Start () 
	{
		GameControllerBehavior.pickupManager = this;
	}

	/// <summary>
	/// Picks a category uniformly first and then an entry within it, so each category has equal
	/// odds whatever its size. With allowTrash false there are six categories, each chosen 1 time
	/// in 6, the backpack being its own one-item category. No usability filter or repeat check is
	/// applied here.
	/// </summary>
	public GameObject GetAnyPickup(bool allowTrash = false)
	{
		List<List<GameObject>> allPickupTypes = new List<List<GameObject>>();
		allPickupTypes.Add(allSubUpgrades);
		allPickupTypes.Add(allTorpUpgrades);
		allPickupTypes.Add(allExteriorWeaponSwaps);
		allPickupTypes.Add(allHandheldItemPickups);
        allPickupTypes.Add(allPotions);

		List<GameObject> backPackList = new List<GameObject>();
		backPackList.Add(backpackPrefab);
		allPickupTypes.Add(backPackList);

		if(allowTrash)
		{
			allPickupTypes.Add(allTrash);
		}

		int randomIndex = Random.Range(0, allPickupTypes.Count);
		List<GameObject> pickupTypeBeingUsed = allPickupTypes[randomIndex];

		int randomUpgradeIndex = Random.Range(0, pickupTypeBeingUsed.Count);
		GameObject ret = pickupTypeBeingUsed[randomUpgradeIndex];

		return ret;
	}

	public GameObject GetRandomUsableSubUpgrade(bool disallowRepeatOfLastUpgrade, bool allowNullReturns = false)
	{
		GameObject ret = GetRandomUsableObjectFromList(GetUsableItemsFromList(allSubUpgrades), disallowRepeatOfLastUpgrade, lastSubUpgrade, allowNullReturns);
		// Stores the result, even null or the failsafe pile, as the last sub upgrade for the next
		// repeat check.
		lastSubUpgrade = ret;
		return ret;
	}

	public GameObject GetRandomWeaponSwap(bool disallowRepeatOfLastUpgrade, bool allowNullReturns = false)
	{
		GameObject ret = GetRandomUsableObjectFromList(GetUsableItemsFromList(allExteriorWeaponSwaps), disallowRepeatOfLastUpgrade, lastExteriorWeaponSwap, allowNullReturns);
		lastExteriorWeaponSwap = ret;
		return ret;
	}

	public GameObject GetRandomUsableTorpUpgrade(bool disallowRepeatOfLastUpgrade, bool allowNullReturns = false)
	{
		GameObject ret = GetRandomUsableObjectFromList(GetUsableItemsFromList(allTorpUpgrades), disallowRepeatOfLastUpgrade, lastTorpUpgrade, allowNullReturns);
		lastTorpUpgrade = ret;
		return ret;
	}

	public GameObject GetRandomConsumableSupply(bool disallowRepeatOfLastUpgrade, bool allowNullReturns = false)
	{
		GameObject ret = GetRandomUsableObjectFromList(GetUsableItemsFromList(allConsumableSupplies), disallowRepeatOfLastUpgrade, lastConsumableSupply, allowNullReturns);
		lastConsumableSupply = ret;
		return ret;
	}

	public GameObject GetMercenary()
	{
		GameObject ret = allMercenaries[0];
		return ret;
	}

	public GameObject GetRandomUsableHandheldItem(bool disallowRepeatOfLastUpgrade, bool allowNullReturns = false, float backpackChance = 0f)
	{
		// The float Random.Range includes both ends, so backpackChance 1 always picks the backpack
		// and 0.25 picks it when the roll is at most 0.25.
		bool chooseBackpack = Random.Range(0f, 1f) <= backpackChance;
		GameObject ret = null;
		if(chooseBackpack)
		{
			ret = backpackPrefab;
		}
		else
		{
			ret = GetRandomUsableObjectFromList(GetUsableItemsFromList(allHandheldItemPickups), disallowRepeatOfLastUpgrade, lastHandheldItem, allowNullReturns);
		}
		// A backpack choice also becomes the last handheld item, so a later repeat check removes
		// the backpack from the candidates.
		lastHandheldItem = ret;
		return ret;
	}

    public GameObject GetRandomUsablePotion(bool disallowRepeatOfLastUpgrade, bool allowNullReturns = false)
    {
        GameObject ret = GetRandomUsableObjectFromList(GetUsableItemsFromList(allPotions), disallowRepeatOfLastUpgrade, lastPotion, allowNullReturns);
        lastPotion = ret;
        return ret;
    }

	/// <summary>
	/// Each enabled list is equally likely for the first pick. The category getters are called with
	/// allowNullReturns true, so an exhausted category returns null and drives the fallback below.
	/// </summary>
	public GameObject GetAnyUsableSubRelatedUpgrade(bool disallowRepeatOfLastUpgrade, bool excludeUpgrades = false, bool excludeWeaponSwaps = false, bool excludeTorpedoMods = false)
	{
		List<List<GameObject>> allLists = new List<List<GameObject>>();
		if(!excludeUpgrades)
		{
			allLists.Add(allSubUpgrades);
		}
		if(!excludeWeaponSwaps)
		{
			allLists.Add(allExteriorWeaponSwaps);
		}
		if(!excludeTorpedoMods)
		{
			allLists.Add(allTorpUpgrades);
		}

		if(allLists.Count > 0)
		{
			int randomIndex = Random.Range(0, allLists.Count);
			List<GameObject> chosenList = allLists[randomIndex];
			GameObject chosenObject = GetSubUpgradeFromChosenList(chosenList, disallowRepeatOfLastUpgrade);
			// Excluded lists are added back after the first pick, so the fallback can draw from
			// all three categories, even ones the caller excluded.
			if(!allLists.Contains(allSubUpgrades))
			{
				allLists.Add(allSubUpgrades);
			}
			if(!allLists.Contains(allExteriorWeaponSwaps))
			{
				allLists.Add(allExteriorWeaponSwaps);
			}
			if(!allLists.Contains(allTorpUpgrades))
			{
				allLists.Add(allTorpUpgrades);
			}
			
			// While more than one list remains, the failed list is dropped and another is tried at
			// random under the repeat rule. The last list is retried once ignoring that rule, then
			// removed, and with none left the pile is returned. Example: if upgrades and swaps
			// both yield null, the loop narrows to torpedo mods, retries it allowing a repeat,
			// then falls back to failsafeRubyPile.
			while(chosenObject == null)
			{
				if(allLists.Count > 1)
				{
					allLists.Remove(chosenList);
					int moreRandomIndex = Random.Range(0, allLists.Count);
					chosenList = allLists[moreRandomIndex];
					chosenObject = GetSubUpgradeFromChosenList(chosenList, disallowRepeatOfLastUpgrade);
				}
				else if(allLists.Count > 0)
				{
					chosenObject = GetSubUpgradeFromChosenList(chosenList, false);
					allLists.Remove(chosenList);
				}
				else
				{
					chosenObject = failsafeRubyPile;
				}
			}

			return chosenObject;
		}
		else
		{
			Debug.LogError("No upgrade type was allowed when running PickupManagerBehavior.GetAnyUsableSubRelatedUpgrade. Returning gem pile.");
			return failsafeRubyPile;
		}
	}

	/// <summary>
	/// Matches the list by reference to its category getter so that category's last-item field is
	/// updated; any other list yields null.
	/// </summary>
	private GameObject GetSubUpgradeFromChosenList(List<GameObject> chosenList, bool disallowRepeatOfLastUpgrade)
	{
		GameObject retVal = null;
		if(chosenList == allSubUpgrades)
		{
			retVal = GetRandomUsableSubUpgrade(disallowRepeatOfLastUpgrade, true);
		}
		else if(chosenList == allExteriorWeaponSwaps)
		{
			retVal = GetRandomWeaponSwap(disallowRepeatOfLastUpgrade, true);
		}
		else if(chosenList == allTorpUpgrades)
		{
			retVal = GetRandomUsableTorpUpgrade(disallowRepeatOfLastUpgrade, true);
		}
		return retVal;
	}

	/// <summary>
	/// Copies allTrash so removing the last trash leaves the shared list intact, and an empty
	/// candidate set returns failsafeRubyPile, which then becomes lastTrash. Example: a single-item
	/// list with repeats disallowed alternates between that item and the pile.
	/// </summary>
	public GameObject GetRandomTrash(bool disallowRepeatOfLastTrash)
	{
		GameObject ret = failsafeRubyPile;

		List<GameObject> tempTrash = new List<GameObject>();
		for (int i = 0; i < allTrash.Count; i++)
		{
			tempTrash.Add(allTrash[i]);
		}

		if (disallowRepeatOfLastTrash && lastTrash != null)
		{
			tempTrash.Remove(lastTrash);
		}

		if (tempTrash.Count > 0)
		{
			int randomIndex = UnityEngine.Random.Range(0, tempTrash.Count);
			ret = tempTrash[randomIndex];
		}

		lastTrash = ret;
		return ret;
	}

	/// <summary>
	/// Prefabs without a PickupParent are logged and left out rather than counted as usable.
	/// </summary>
	public List<GameObject> GetUsableItemsFromList(List<GameObject> filterMe)
	{
		List<GameObject> retList = new List<GameObject>();

		foreach(GameObject currObj in filterMe)
		{
			PickupParent pickupParentBehavior = currObj.GetComponent<PickupParent>();
			if(pickupParentBehavior != null)
			{
				if(pickupParentBehavior.IsUsable())
				{
					retList.Add(currObj);
				}
			}
			else
			{
				Debug.LogError("ERROR: GameOBject " + currObj + " has no PickupParent behavior");
			}
		}

		return retList;
	}

	/// <summary>
	/// Works on a copy so the caller's list is untouched, and Remove drops only the first matching
	/// entry. Without allowReturnNull the result defaults to failsafeRubyPile when no candidate is
	/// left. Every outcome is stored in lastItemGenerated.
	/// </summary>
	public GameObject GetRandomUsableObjectFromList(List<GameObject> usables, bool disallowRepeatOfLast, GameObject lastPickupOfType, bool allowReturnNull = false)
	{
		GameObject ret = null;

		List<GameObject> temp = new List<GameObject>();
		foreach(GameObject currObj in usables)
		{
			temp.Add(currObj);
		}

		if(!allowReturnNull)
		{
			ret = failsafeRubyPile;
		}

		if(disallowRepeatOfLast && lastPickupOfType != null)
		{
			temp.Remove(lastPickupOfType);
		}

		if(temp.Count > 0)
		{
			int randomIndex = UnityEngine.Random.Range(0, temp.Count);
			ret = temp[randomIndex];
		}

		lastItemGenerated = ret; 
		return ret;
	}
}
