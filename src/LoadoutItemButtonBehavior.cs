/*
 * Button for one item on the loadout screen. Start uses purchase data to decide whether the item
 * is locked and makes the button non-interactable; Update enables it once the item is unlocked.
 * Selecting an unlocked item writes the item and its description into LoadoutPopoutPanelBehavior's
 * static fields and gives the panel this button's sprite.
 */
using UnityEngine;
using Rewired;
using Rewired.Integration.UnityUI;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LoadoutItemButtonBehavior : MonoBehaviour {
	public ItemType myItem;
	public string description;
	public bool locked;

	public LoadoutPopoutPanelBehavior myPopoutPanelBehavior;

	public Sprite lockedSprite;
	public Sprite unlockedSprite;

	public Button myButton;

	Sprite mySprite;



	void Start () {
		// locked is set before the first Update, so that frame already sees the right state.
		GetItemVariables ();
		myButton = GetComponent<Button> ();
		// Starts disabled. Only Update turns it on, and nothing here turns it off again.
		myButton.interactable = false;
		// The sprite is cached once here; later changes to the Image's sprite don't reach
		// Selected.
		mySprite = GetComponent<Image> ().sprite;
	}

	void Update () {
		if (!locked) {
			myButton.interactable = true;
		}
	}

	/// <summary>
	/// Clicking a locked item does nothing, and the panel keeps its earlier selection.
	/// </summary>
	public void Selected (){
		if (!locked) {
			LoadoutPopoutPanelBehavior.selectedItem = myItem;
			LoadoutPopoutPanelBehavior.itemDescriptionText = description;
			myPopoutPanelBehavior.selectedSprite = mySprite;
		}
	}

	void GetItemVariables(){
		// Each item type maps to one purchase entry, and locked is the opposite of its purchased
		// state.
		switch (myItem) {
		case ItemType.wrench:
			locked = !PublicItemVariables.GetPurchased(PublicItemVariables.Items.wrench);
			break;
		case ItemType.healthKit:
			locked = !PublicItemVariables.GetPurchased (PublicItemVariables.Items.medkit);
			break;
		case ItemType.pirateSword:
			locked = !PublicItemVariables.GetPurchased (PublicItemVariables.Items.piratesword);
			break;
		case ItemType.flintlock:
			locked = !PublicItemVariables.GetPurchased (PublicItemVariables.Items.flintlock);
			break;
		case ItemType.chemistryKit:
			locked = !PublicItemVariables.GetPurchased (PublicItemVariables.Items.chemistrykit);
			break;
		case ItemType.pipeWrench:
			locked = !PublicItemVariables.GetPurchased (PublicItemVariables.Items.pipeWrench);
			break;
		case ItemType.revolver:
			locked = !PublicItemVariables.GetPurchased (PublicItemVariables.Items.revolver);
			break;
		case ItemType.butcherKnife:
			locked = !PublicItemVariables.GetPurchased (PublicItemVariables.Items.butcherKnife);
			break;
		case ItemType.roseWeapon:
			locked = !PublicItemVariables.GetPurchased (PublicItemVariables.Items.roseWeapon);
			break;
		case ItemType.rivetGun:
			locked = !PublicItemVariables.GetPurchased (PublicItemVariables.Items.rivetGun);
			break;
		case ItemType.dynamite:
			locked = !PublicItemVariables.GetPurchased (PublicItemVariables.Items.dynamite);
			break;
		case ItemType.waterPump:
			locked = !PublicItemVariables.GetPurchased (PublicItemVariables.Items.waterPump);
			break;
		case ItemType.phonograph:
			locked = !PublicItemVariables.GetPurchased (PublicItemVariables.Items.phonograph);
			break;
		case ItemType.eldritchStaff:
			locked = !PublicItemVariables.GetPurchased (PublicItemVariables.Items.eldritchStaff);
			break;
		case ItemType.monkeyWrench:
			locked = !PublicItemVariables.GetPurchased (PublicItemVariables.Items.monkeyWrench);
			break;
		case ItemType.teslaGun:
			locked = !PublicItemVariables.GetPurchased (PublicItemVariables.Items.teslaGun);
			// The tesla gun is unlocked if either of two purchase entries is marked purchased.
			if (PublicItemVariables.GetPurchased(PublicItemVariables.Items.teslagun))
			{
				locked = false;
			}
			break;
		case ItemType.syringe:
			locked = !PublicItemVariables.GetPurchased (PublicItemVariables.Items.syringe);
			break;
		case ItemType.translationBook:
			locked = !PublicItemVariables.GetPurchased (PublicItemVariables.Items.translationbook);
			break;
		case ItemType.pickAxe:
			locked = !PublicItemVariables.GetPurchased (PublicItemVariables.Items.pickAxe);
			break;
		case ItemType.pliers:
			locked = !PublicItemVariables.GetPurchased(PublicItemVariables.Items.pliers);
			break;
		case ItemType.weddingRing:
			locked = !PublicItemVariables.GetPurchased (PublicItemVariables.Items.WeddingRing);
			break;
		case ItemType.TeslaCrank:
			locked = !PublicItemVariables.GetPurchased (PublicItemVariables.Items.TeslaCrank);
			break;
		case ItemType.atomRay:
			locked = !PublicItemVariables.GetPurchased (PublicItemVariables.Items.atomRay);
			break;
			
		// Any item type without a case here stays locked.
		default:
			locked = true;
			break;
		}

	}
}
