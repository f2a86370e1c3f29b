/*
 * Holds an NPC's outfit choice and applies it to six body-part sprites, syncing the choice from
 * server to clients through UNET. SetSkinTo looks outfits up in a dictionary built lazily from
 * mySkins and paints the sprites. On the server it also writes NetworkNPCOutfitName to mark the
 * value dirty. Clients receive it through OnDeserialize or the SetSkin hook, which repaints with a
 * forced change; the server skips that repaint because it has already painted.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;

public class NPC_Skin : NetworkBehaviour {
    public SpriteRenderer headSR;
    public SpriteRenderer torsoSR;
    public SpriteRenderer leftArmSR;
    public SpriteRenderer rightArmSR;
    public SpriteRenderer leftLegSR;
    public SpriteRenderer rightLegSR;

    public NPC_Outfit[] mySkins;
    /// <summary>
    /// True when the last applied skin was forced; a non-forced request is then ignored.
    /// </summary>
    private bool usingForced = false;

    private Dictionary<OutfitName, NPC_Outfit> outfitDict = new Dictionary<OutfitName, NPC_Outfit>();
    private bool outfitDictSetup = false;

    [SyncVar(hook = "SetSkin")]
    public OutfitName NPCOutfitName;
    /// <summary>
    /// Last value seen by SetSkin; GetSkin reads this rather than the sync var.
    /// </summary>
    private OutfitName _NPCOutfitName;

    void Awake() {
    }

    public void SetSkin(OutfitName NPCOutfitName) {
        _NPCOutfitName = NPCOutfitName;
        if (NetworkManagerBehavior.myPlayerNetworking == null || !NetworkManagerBehavior.myPlayerNetworking.isServer) {
            SetSkinTo(NPCOutfitName, true);
        }
    }

    public override void OnStartClient() {
        base.OnStartClient();
        SetSkin(NPCOutfitName); // Sync the sprite on joining
    }

    public NPC_Outfit GetOutfit(OutfitName name) {
        if (!outfitDictSetup) {
            SetupOutfitDict();
        }
        // The dictionary indexer throws KeyNotFoundException for an outfit not listed in mySkins.
        return outfitDict[name];
    }

    public void SetSkinTo(OutfitName skinID, bool forceSkinChange = true) {
        if (!outfitDictSetup) {
            SetupOutfitDict();
        }

        // Forced calls always apply; non-forced ones apply only if the previous call wasn't
        // forced. For example, after SetSkin forces MaleMedic, a later SetSkinTo(MaleRough, false)
        // from the weapons module does nothing.
        if (forceSkinChange || (!forceSkinChange && !usingForced)) {
            usingForced = forceSkinChange;
            if (outfitDict.ContainsKey(skinID)) {
                var desiredOutfit = outfitDict[skinID];

                headSR.sprite = desiredOutfit.head;
                // A null part keeps its previous sprite, while head is always overwritten; one leg
                // sprite serves both legs.
                if (desiredOutfit.torso != null) {
                    torsoSR.sprite = desiredOutfit.torso;
                }
                if (desiredOutfit.leftArm != null) {
                    leftArmSR.sprite = desiredOutfit.leftArm;
                }
                if (desiredOutfit.rightArm != null) {
                    rightArmSR.sprite = desiredOutfit.rightArm;
                }
                if (desiredOutfit.leg != null) {
                    leftLegSR.sprite = desiredOutfit.leg;
                }
                if (desiredOutfit.leg != null) {
                    rightLegSR.sprite = desiredOutfit.leg;
                }
                if (NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer) {
                    // Assigning through the property rather than the field is what sets the dirty
                    // bit.
                    NetworkNPCOutfitName = skinID;
                }
            } else {
                Debug.LogError("Trying to set NPC skin when it doesn't exist in the outfitDict dictionary");
            }
        }
    }

    // Return the current skin
    public NPC_Outfit GetSkin() {
        if (!outfitDictSetup) {
            SetupOutfitDict();
        }
        return outfitDict[_NPCOutfitName];
    }

    private void SetupOutfitDict() {
        if (!outfitDictSetup) {
            foreach (NPC_Outfit outfit in mySkins) {
                // Duplicate IDs keep the first definition.
                if (!outfitDict.ContainsKey(outfit.outfitID)) {
                    outfitDict.Add(outfit.outfitID, outfit);
                } else {
                    Debug.LogError("NPC outfit " + outfit.outfitID + " has multiple definitions");
                }
            }
            outfitDictSetup = true;
        }
    }

    #region UNET

    void UNetVersion() {}

    public OutfitName NetworkNPCOutfitName {
        get {
            return NPCOutfitName;
        }

        [param: In]
        set {
            var newValue = value;

            ref var @field = ref NPCOutfitName;

            // checking hook requirement
            const int dirtyBit = 1;
            // On a host the hook runs here directly; syncVarHookGuard stops a nested set from
            // calling it again.
            if (NetworkServer.localClientActive && !syncVarHookGuard) {
                syncVarHookGuard = true;
                SetSkin(value);
                syncVarHookGuard = false;
            }
            SetSyncVar(newValue, ref @field, (uint)dirtyBit);
        }
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll) {
        // The initial state writes just the int with no dirty mask, matching the initialState
        // branch of OnDeserialize.
        if (forceAll) {
            writer.Write((int)NPCOutfitName);
            return true;
        }
        bool syncVarWritten = false;
        // A delta write is the packed dirty mask, then the int if bit 1 is set; the mask is
        // written even when nothing changed.
        if ((base.syncVarDirtyBits & 1u) != 0u) {
            if (!syncVarWritten) {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                syncVarWritten = true;
            }
            writer.Write((int)NPCOutfitName);
        }
        if (!syncVarWritten) {
            writer.WritePackedUInt32(base.syncVarDirtyBits);
        }
        return syncVarWritten;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState) {
        if (initialState) {
            // Sets the field directly without calling SetSkin, leaving the sprites to
            // OnStartClient's SetSkin call.
            NPCOutfitName = (OutfitName)reader.ReadInt32();
            return;
        }
        int networkDirtyBits = (int)reader.ReadPackedUInt32();
        if ((networkDirtyBits & 1) != 0) {
            // Delta updates go through SetSkin, which updates _NPCOutfitName and repaints but
            // leaves the NPCOutfitName field as it was.
            SetSkin((OutfitName)reader.ReadInt32());
        }
    }
    #endregion

    [System.Serializable]
    public class NPC_Outfit {
        public OutfitName outfitID;
        public Sprite head;
        public Sprite torso;
        public Sprite rightArm;
        public Sprite leftArm;
        public Sprite leg;
    }

    public enum OutfitName {
        // NPC
        MaleStandard,
        FemaleStandard,
        MaleRough,
        FemaleRough,
        MaleMedic,
        FemaleMedic,

        // Robes
        Essence,
        Barnacle,
        Voodoo,
        Egyptian,

        // Lair Golems
        MeatGolem,
        AtlanteanGolem,
        YetiCrab,
        TikiGolem,

        // Runt the Monkey
        Runt,

        // Items
        MaleTranslator,
        FemaleTranslator,
        MalePhonograph,
        FemalePhonograph
    };
}
