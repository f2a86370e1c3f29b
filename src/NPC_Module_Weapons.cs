/*
 * Keeps the NPC's held item in step with the blackboard's "item" and "disarmed" keys. Start seeds
 * "item" if it is unset and builds the first item. Update then reads both keys each frame:
 * disarmed puts the item away; otherwise a changed type rebuilds item1 through ItemFactory and
 * redresses the head, and an inactive item is equipped again. Disarm only writes the flag, so its
 * effect shows on the next Update.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NPC_Module_Weapons : NPC_Module {

    public ItemType item1Type = ItemType.pipeWrench;

    public Transform weaponPoint;
    public WeaponParent item1;
    public WeaponParent item2;

    public SpriteRenderer headSpriteRenderer;

    public NPC_Skin mySkinController;
    public NPC_Module_AI myAI;
    private NPC_Module_Personality personality;

    // Use this for initialization
    void Start() {
        personality = GetComponent<NPC_Module_Personality>();
        myAI = GetComponent<NPC_Module_AI>();

        int blackboardItem;
        blackboard.GetValue("item", out blackboardItem);
        // A stored 0 counts as unset at start and is replaced with pipeWrench.
        if (blackboardItem == 0) {
            blackboard.SetValue("item", (int)ItemType.pipeWrench);
        }

        item1 = ItemFactory.GetItem(item1Type);
        // Equip followed by Unequip attaches the new item to weaponPoint but leaves it put away;
        // Update's Active check equips it for real when the NPC is not disarmed.
        item1.Equip(gameObject, weaponPoint.gameObject);
        item1.Unequip();
    }

    public void Disarm() {
        blackboard.SetValue("disarmed", true);
    }

    // Update is called once per frame
    void Update() {
        bool disarmed;
        blackboard.GetValue("disarmed", out disarmed);
        if (disarmed) {
            if (item1 != null && item1.Active()) {
                item1.Unequip();
            }
        } else {
            int blackboardItem;
            blackboard.GetValue("item", out blackboardItem);

            if (blackboardItem != (int)item1Type) {
                // From here on, the blackboard value wins over the item1Type set in the inspector.
                item1Type = (ItemType)blackboardItem;
            }

            if (item1 != null) {
                // Only a type mismatch rebuilds the item, so the head outfit changes only on a
                // swap; the first item, built in Start, does not call SetHead.
                if (item1Type != item1.myItemType) {
                    item1.Unequip();
                    item1 = ItemFactory.GetItem(item1Type);
                    item1.Equip(gameObject, weaponPoint.gameObject);
                    item1.Unequip();

                    SetHead();
                }
                if (!item1.Active()) {
                    item1.Equip(gameObject, weaponPoint.gameObject);
                }
            } else if (item1Type != ItemType.none) {
                item1 = ItemFactory.GetItem(item1Type);
                item1.Equip(gameObject, weaponPoint.gameObject);
                item1.Unequip();
            }
        }
    }

    /// <summary>
    /// Sorts item1Type into one category, then picks the matching outfit by personality.male; an
    /// item in no case, such as none, leaves MaleStandard for either sex.
    /// </summary>
    private void SetHead() {
        bool male = personality.male;
        bool offensive = false;
        bool healing = false;
        bool wrench = false;
        bool translation = false;
        bool phonograph = false;
        switch (item1Type) {
            case ItemType.butcherKnife:
            case ItemType.chemistryKit:
            case ItemType.dynamite:
            case ItemType.eldritchStaff:
            case ItemType.flintlock:
            case ItemType.pirateSword:
            case ItemType.revolver:
            case ItemType.rivetGun:
            case ItemType.roseWeapon:
            case ItemType.teslaGun:
                offensive = true;
                break;
            case ItemType.healthKit:
            case ItemType.syringe:
                healing = true;
                break;
            case ItemType.monkeyWrench:
            case ItemType.pipeWrench:
            case ItemType.wrench:
            case ItemType.waterPump:
                wrench = true;
                break;
            case ItemType.translationBook:
                translation = true;
                break;
            case ItemType.phonograph:
                phonograph = true;
                break;
        }

        NPC_Skin.OutfitName outfitName = NPC_Skin.OutfitName.MaleStandard;
        if (wrench) {
            outfitName = male ? NPC_Skin.OutfitName.MaleStandard : NPC_Skin.OutfitName.FemaleStandard;
        } else if (offensive) {
            outfitName = male ? NPC_Skin.OutfitName.MaleRough : NPC_Skin.OutfitName.FemaleRough;
        } else if (healing) {
            outfitName = male ? NPC_Skin.OutfitName.MaleMedic : NPC_Skin.OutfitName.FemaleMedic;
        } else if (translation) {
            outfitName = male ? NPC_Skin.OutfitName.MaleTranslator : NPC_Skin.OutfitName.FemaleTranslator;
        } else if (phonograph) {
            outfitName = male ? NPC_Skin.OutfitName.MalePhonograph : NPC_Skin.OutfitName.FemalePhonograph;
        }
        // Passes forceSkinChange false, so NPC_Skin ignores this call while a forced skin is in
        // place.
        mySkinController.SetSkinTo(outfitName, false);
    }
#region UNET
    void UNetVersion() {}

    public override bool OnSerialize(NetworkWriter writer, bool forceAll) {
        bool wroteSyncVar = false;

        // Adds no sync data of its own; the result is whatever the base module reports.
        bool returnValue = wroteSyncVar || base.OnSerialize(writer, forceAll);
        return returnValue;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState) {
        base.OnDeserialize(reader, initialState);
    }
#endregion
}
