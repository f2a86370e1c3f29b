/*
 * Chooses an NPC outfit that matches the current exterior level's water type. Only the host does
 * this in Start. It sets the networked outfit field and applies the skin locally.
 */
using UnityEngine;

public class CivilizationNPCSkinSelecter : MonoBehaviour
{
    public NPC_Skin mySkinComponent;

    // Use this for initialization
    void Start()
    {
        // Clients skip this and rely on the synced outfit field.
        if (NetworkManagerBehavior.myPlayerNetworking.isServer)
        {
            NPC_Skin.OutfitName myOutfitName = GetOutfitForLayer();

            // The networked outfit field is written first, and then the skin is applied on the
            // host itself.
            mySkinComponent.NetworkNPCOutfitName = myOutfitName;
            mySkinComponent.SetSkinTo(myOutfitName, true);
        }
    }

    /// <summary>
    /// Maps each listed water type of the exterior level generator to a fixed outfit; the method is
    /// static, so other code can query it without an instance.
    /// </summary>
    public static NPC_Skin.OutfitName GetOutfitForLayer()
    {
        switch ((GlobalStats.WaterType)GameControllerBehavior.exteriorLevelGenerator.waterType)
        {
            case GlobalStats.WaterType.Frozen:
                return NPC_Skin.OutfitName.YetiCrab;
            case GlobalStats.WaterType.Atlantic:
                return NPC_Skin.OutfitName.AtlanteanGolem;
            case GlobalStats.WaterType.Infected:
                return NPC_Skin.OutfitName.Barnacle;
            case GlobalStats.WaterType.Dark:
                return NPC_Skin.OutfitName.MeatGolem;
            case GlobalStats.WaterType.Aurelian:
                return NPC_Skin.OutfitName.Essence;
            case GlobalStats.WaterType.Mechanical:
                return NPC_Skin.OutfitName.Runt;
            case GlobalStats.WaterType.Meteor:
                return NPC_Skin.OutfitName.MaleStandard;
            case GlobalStats.WaterType.Prehistoric:
                return NPC_Skin.OutfitName.Egyptian;
            case GlobalStats.WaterType.Cursed:
                return NPC_Skin.OutfitName.Voodoo;
            case GlobalStats.WaterType.Volcanic:
                return NPC_Skin.OutfitName.TikiGolem;
        }

        // Any water type not listed above falls back to the standard outfit.
        return NPC_Skin.OutfitName.MaleStandard;
    }
}
