/*
 * Maps each item type to a prefab stored under Resources and builds a fresh copy on request.
 * GetItem loads the prefab by its exact name, instantiates it into the scene and returns its
 * WeaponParent component. It returns null for none and for any value that has no case.
 * IntToItemType turns a stored or transmitted integer back into an ItemType by plain cast, so
 * integers and enum members line up by declaration order.
 */
using UnityEngine;

/// <summary>
/// Members take implicit values by position, from wrench 0 through atomRay 29, with none at 30.
/// Inserting or reordering members changes which item every saved or sent integer means.
/// </summary>
public enum ItemType
{
    wrench,
    flintlock,
    pirateSword,
    healthKit,
    chemistryKit,
    pipeWrench,
    revolver,
    butcherKnife,
	roseWeapon,
	rivetGun,
    dynamite,
    waterPump,
    phonograph,
    eldritchStaff,
    monkeyWrench,
    syringe,
    teslaGun,
    translationBook,
    pickAxe,
    banana,
    brokenSword,
    crabArm,
    mop,
    rustyWrench,
    pliers,
    TeslaCrank,
    weddingRing,
    pot,
    powerSword,
    atomRay,
    /// <summary>
    /// none has no case in GetItem and so yields null there.
    /// </summary>
    none
}
public static class ItemFactory
{
    /// <summary>
    /// Every call instantiates a new object and no instance is reused here, so each caller gets its
    /// own item. The returned component is null if the prefab's root has no WeaponParent.
    /// </summary>
    public static WeaponParent GetItem(ItemType item)
    {
        switch (item)
        {
			case ItemType.wrench:
                // The string must match a prefab's name under a Resources folder exactly as
                // written, and the cast assumes the loaded asset is a GameObject.
                GameObject thePrefab = (GameObject)Resources.Load("obj_wrench");
                // Instantiate copies the prefab with its stored position and rotation and no
                // parent. The as cast yields null rather than throwing if the result is not a
                // GameObject.
                GameObject wrenchObj = GameObject.Instantiate(thePrefab) as GameObject;
                // GetComponent looks only on the root object of the copy, so WeaponParent must sit
                // on the prefab's root.
                return wrenchObj.GetComponent<WeaponParent>();
			
			case ItemType.flintlock:
				// Each section declares a new variable name because variables declared in switch
				// sections share one scope across the whole switch.
				GameObject theOtherPrefab = (GameObject)Resources.Load("obj_flintlock");
                GameObject flintlockObj = GameObject.Instantiate(theOtherPrefab) as GameObject;
                return flintlockObj.GetComponent<WeaponParent>();

            case ItemType.pirateSword:
                GameObject thePrefab1 = (GameObject)Resources.Load("obj_pirateSword");
                GameObject swordObj = GameObject.Instantiate(thePrefab1) as GameObject;
                return swordObj.GetComponent<WeaponParent>();

            case ItemType.healthKit:
                // Resource names mix casing, such as obj_healthkit here and obj_WaterPump below,
                // and are used verbatim.
                GameObject thePrefab2 = (GameObject)Resources.Load("obj_healthkit");
                GameObject healthKitObj = GameObject.Instantiate(thePrefab2) as GameObject;
                return healthKitObj.GetComponent<WeaponParent>();

            case ItemType.chemistryKit:
                GameObject thePrefab3 = (GameObject)Resources.Load("obj_chemistrykit");
                GameObject chemistryKitObj = GameObject.Instantiate(thePrefab3) as GameObject;
                return chemistryKitObj.GetComponent<WeaponParent>();

            case ItemType.pipeWrench:
                GameObject thePrefab4 = (GameObject)Resources.Load("obj_pipewrench");
                GameObject pipeWrenchObj = GameObject.Instantiate(thePrefab4) as GameObject;
                return pipeWrenchObj.GetComponent<WeaponParent>();

            case ItemType.revolver:
                GameObject thePrefab5 = (GameObject)Resources.Load("obj_revolver");
                // The copy is named gunObj rather than after the item; only the resource string
                // decides which prefab is loaded.
                GameObject gunObj = GameObject.Instantiate(thePrefab5) as GameObject;
                return gunObj.GetComponent<WeaponParent>();

            case ItemType.butcherKnife:
                GameObject thePrefab6 = (GameObject)Resources.Load("obj_butcherKnife");
                GameObject knifeObj = GameObject.Instantiate(thePrefab6) as GameObject;
                return knifeObj.GetComponent<WeaponParent>();

			case ItemType.roseWeapon:
				// roseWeapon loads obj_rose, so enum names and resource names need not match.
				GameObject thePrefab7 = (GameObject)Resources.Load("obj_rose");
                GameObject roseObj = GameObject.Instantiate(thePrefab7) as GameObject;
                return roseObj.GetComponent<WeaponParent>();
			
			case ItemType.rivetGun:
                GameObject thePrefab8 = (GameObject)Resources.Load("obj_rivetGun");
                GameObject rivetObj = GameObject.Instantiate(thePrefab8) as GameObject;
                return rivetObj.GetComponent<WeaponParent>();
            
            case ItemType.dynamite:
                GameObject thePrefab9 = (GameObject)Resources.Load("obj_dynamite");
                GameObject dynamiteObj = GameObject.Instantiate(thePrefab9) as GameObject;
                return dynamiteObj.GetComponent<WeaponParent>();

            case ItemType.waterPump:
                GameObject thePrefab10 = (GameObject)Resources.Load("obj_WaterPump");
                GameObject waterPumpObj = GameObject.Instantiate(thePrefab10) as GameObject;
                return waterPumpObj.GetComponent<WeaponParent>();
            case ItemType.phonograph:
                GameObject thePrefab11 = (GameObject)Resources.Load("obj_Phonograph");
                GameObject phonographObj = GameObject.Instantiate(thePrefab11) as GameObject;
                return phonographObj.GetComponent<WeaponParent>();

            case ItemType.eldritchStaff:
                GameObject thePrefab12 = (GameObject)Resources.Load("obj_eldritchStaff");
                GameObject eldritchObj = GameObject.Instantiate(thePrefab12) as GameObject;
                return eldritchObj.GetComponent<WeaponParent>();

            case ItemType.monkeyWrench:
                GameObject thePrefab13 = (GameObject)Resources.Load("obj_monkeywrench");
                GameObject monkeywrenchObj = GameObject.Instantiate(thePrefab13) as GameObject;
                return monkeywrenchObj.GetComponent<WeaponParent>();

            case ItemType.syringe:
                GameObject thePrefab14 = (GameObject)Resources.Load("obj_syringe");
                GameObject syringeObj = GameObject.Instantiate(thePrefab14) as GameObject;
                return syringeObj.GetComponent<WeaponParent>();

                case ItemType.teslaGun:
                // The cases from here on follow the same load, instantiate and return pattern. A
                // new item needs both an enum member and a case like these.
                GameObject thePrefab15 = (GameObject)Resources.Load("obj_TeslaGun");
                GameObject teslaGunObj = GameObject.Instantiate(thePrefab15) as GameObject;
                return teslaGunObj.GetComponent<WeaponParent>();

                case ItemType.translationBook:
                GameObject thePrefab16 = (GameObject)Resources.Load("obj_TranslationBook");
                GameObject translationBookObj = GameObject.Instantiate(thePrefab16) as GameObject;
                return translationBookObj.GetComponent<WeaponParent>();

                case ItemType.pickAxe:
                GameObject thePrefab17 = (GameObject)Resources.Load("obj_pickAxe");
                GameObject pickAxeObj = GameObject.Instantiate(thePrefab17) as GameObject;
                return pickAxeObj.GetComponent<WeaponParent>();

                case ItemType.banana:
                GameObject thePrefab18 = (GameObject)Resources.Load("obj_Banana");
                GameObject bananaObj = GameObject.Instantiate(thePrefab18) as GameObject;
                return bananaObj.GetComponent<WeaponParent>();

                case ItemType.brokenSword:
                GameObject thePrefab19 = (GameObject)Resources.Load("obj_BrokenSword");
                GameObject brokenSwordObj = GameObject.Instantiate(thePrefab19) as GameObject;
                return brokenSwordObj.GetComponent<WeaponParent>();

                case ItemType.crabArm:
                GameObject thePrefab20 = (GameObject)Resources.Load("obj_CrabArm");
                GameObject crabObj = GameObject.Instantiate(thePrefab20) as GameObject;
                return crabObj.GetComponent<WeaponParent>();

                case ItemType.mop:
                GameObject thePrefab21 = (GameObject)Resources.Load("obj_Mop");
                GameObject mopObj = GameObject.Instantiate(thePrefab21) as GameObject;
                return mopObj.GetComponent<WeaponParent>();

                case ItemType.rustyWrench:
                GameObject thePrefab22 = (GameObject)Resources.Load("obj_RustyWrench");
                GameObject rustyObj = GameObject.Instantiate(thePrefab22) as GameObject;
                return rustyObj.GetComponent<WeaponParent>();

                case ItemType.pliers:
                GameObject thePrefab23 = (GameObject)Resources.Load("obj_pliers");
                GameObject pliersObj = GameObject.Instantiate(thePrefab23) as GameObject;
                return pliersObj.GetComponent<WeaponParent>();

                case ItemType.TeslaCrank:
                // TeslaCrank is the one member that starts with a capital letter, and the case
                // label must use it exactly.
                GameObject thePrefab24 = (GameObject)Resources.Load("obj_TeslaCrank");
                GameObject teslaCrankObj = GameObject.Instantiate(thePrefab24) as GameObject;
                return teslaCrankObj.GetComponent<WeaponParent>();

                case ItemType.weddingRing:
                GameObject thePrefab25 = (GameObject)Resources.Load("obj_WeddingRing");
                GameObject weddingRingObj = GameObject.Instantiate(thePrefab25) as GameObject;
                return weddingRingObj.GetComponent<WeaponParent>();

                case ItemType.pot:
                GameObject thePrefab26 = (GameObject)Resources.Load("obj_Pot");
                GameObject potObj = GameObject.Instantiate(thePrefab26) as GameObject;
                return potObj.GetComponent<WeaponParent>();

                case ItemType.powerSword:
                GameObject thePrefab27 = (GameObject)Resources.Load("obj_powerSword");
                GameObject powerSwordObj = GameObject.Instantiate(thePrefab27) as GameObject;
                return powerSwordObj.GetComponent<WeaponParent>();

                case ItemType.atomRay:
                // atomRay, value 29, is the last member that has a prefab.
                GameObject thePrefab28 = (GameObject)Resources.Load("obj_AtomRay");
                GameObject atomRayObj = GameObject.Instantiate(thePrefab28) as GameObject;
                return atomRayObj.GetComponent<WeaponParent>();

            // Reached for none and for any cast integer outside the declared members, such as 31,
            // so callers must handle a null result.
            default: return null;
        }
    }

	/// <summary>
	/// There is no range check. IntToItemType(5) gives pipeWrench and IntToItemType(30) gives none.
	/// IntToItemType(99) gives an unnamed value that GetItem turns into null.
	/// </summary>
	public static ItemType IntToItemType(int itemTypeHash)
	{
        // The cast maps by numeric value only, relying on the declaration order of the enum.
        return (ItemType)itemTypeHash;
	}
}
