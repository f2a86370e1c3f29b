/*
 * A networked relic found in play. On the server, Start rolls a relic type by weighted chance and
 * picks a locked relic of that type, or destroys the object when none is left. The relic number
 * syncs to clients, and each one runs SetVars. SetVars shows the sprite, records the relic in
 * statics, unlocks and saves it, and posts a log message.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Relic_InGameBehavior : NetworkBehaviour
{
    /// <summary>
    /// Set by SetVars and reset by ClearAllStatics.
    /// </summary>
    public static bool seenRelic = false;
    public static RelicsController.RELICS lastSeenRelic;

    /// <summary>
    /// These are relative weights rather than percentages; GetRandomRelicType sums them.
    /// </summary>
    public uint areaTypeChance;
    public uint messageInABottleChance;
    public uint rareChance;

    public Sprite defaultMessageBottleSprite;

    /// <summary>
    /// Changing this SyncVar runs SetVars with the new value.
    /// </summary>
    [SyncVar(hook = "SetVars")]
    private int myRelic;

    private SpriteRenderer mySprite;

    void Start()
    {
        if (isServer)
        {
            RelicsController.Relic selectedRelic = SelectRelic();
            if (selectedRelic != null)
            {
                myRelic = (int)selectedRelic.relic;
                // SetVars is also the SyncVar hook; this direct call applies the relic on the
                // server instance.
                SetVars((int)myRelic);
            }
            else if (selectedRelic == null)
            {
                Debug.Log("Unable to select a relic. Probably because all are already unlocked");
                // When the rolled type has no locked relics left, the object is removed.
                Destroy(gameObject);
            }
        }
    }

    public static void ClearAllStatics()
    {
        seenRelic = false;
        lastSeenRelic = RelicsController.RELICS.Warrior_Statue;
    }

    public void SetVars(int relNumber)
    {
        mySprite = GetComponent<SpriteRenderer>();

        RelicsController.Relic relic = RelicsController.GetRelic((RelicsController.RELICS)relNumber);

        lastSeenRelic = relic.relic;
        Relic_InGameBehavior.seenRelic = true;

        mySprite.sprite = relic.inGameSprite;
        if (relic.type == RelicsController.RELIC_TYPE.MessageInABottle)
        {
            mySprite.sprite = defaultMessageBottleSprite;
            // Message bottles always show defaultMessageBottleSprite, which is also written back
            // into the relic's inGameSprite.
            relic.inGameSprite = defaultMessageBottleSprite;
        }

        // Unlocks, announces and saves on each instance that runs SetVars.
        RelicsController.SetUnlocked(relic.relic, true);
        ShowRelicUnlock();
        RelicsController.SaveRelicData(true);
    }

    public static void ShowRelicUnlock()
    {
        GameControllerBehavior.activityLog.AddLog("New Relic Unlocked! (R) to View", Color.yellow, 10);
    }

    private RelicsController.Relic SelectRelic()
    {
        RelicsController.RELIC_TYPE myType = GetRandomRelicType();

        if(RelicsController.FoundAllRelics(myType))
        {
            return null;
        }

        return RelicsController.GetRandomLockedRelic(myType);
    }
    
    private RelicsController.RELIC_TYPE GetRandomRelicType()
    {
        uint totalChance = areaTypeChance + messageInABottleChance + rareChance;

        // With weights 50, 30 and 20, the total is 100 and the roll falls between 0 and 100; below
        // 50 tries the area type, below 80 tries a bottle, and anything else is rare.
        float randomRoll = Random.value * totalChance;

        bool reroll = false;

        if (randomRoll < areaTypeChance)
        {
            RelicsController.RELIC_TYPE result = GetWaterType(GameControllerBehavior.AIDM.currentWaterType);
            if (!RelicsController.FoundAllRelics(result))
            {
                return result;
            }
            else
            {
                // A finished area type falls through to the bottle check whatever the roll was.
                reroll = true;
            }
        }
        // Reached on a bottle roll or after a finished area type; a finished bottle type falls
        // through to rare.
        if( randomRoll < (areaTypeChance + messageInABottleChance) || reroll )
        {
            reroll = false;
            RelicsController.RELIC_TYPE result = RelicsController.RELIC_TYPE.MessageInABottle;
            if (!RelicsController.FoundAllRelics(result))
            {
                return result;
            }
            else
            {
                reroll = true;
            }
        }
        //rare
        return GetRandomRareType();
    }

    private RelicsController.RELIC_TYPE GetRandomRareType()
    {
        float distributionRoll = Random.value;

        RelicsController.RELIC_TYPE[] rares = new RelicsController.RELIC_TYPE[]
        {
            RelicsController.RELIC_TYPE.TimeTravellerParts,
            RelicsController.RELIC_TYPE.NemoRelic,
            RelicsController.RELIC_TYPE.EldritchMeteorPiece,
            RelicsController.RELIC_TYPE.WeirdDeadCreature,
        };
        // Each quarter of the roll prefers one rare type and falls on to the next check when that
        // type is finished; a roll of 0.3 skips the first, then takes the second, third or fourth
        // in turn.
        if (distributionRoll < (0.25f) && !RelicsController.FoundAllRelics(rares[0]))
        {
            return rares[0];
        }
        if (distributionRoll < (0.5f) && !RelicsController.FoundAllRelics(rares[1]))
        {
            return rares[1];
        }
        if (distributionRoll < (0.75f) && !RelicsController.FoundAllRelics(rares[2]))
        {
            return rares[2];
        }
        // The last rare type is returned without checking whether it is finished.
        return rares[3];
    }

    private RelicsController.RELIC_TYPE GetWaterType(int type)
    {
        switch(type)
        {
            // Any unlisted water type, such as 0, falls to Atlantean.
            default:
            case 1:
                return RelicsController.RELIC_TYPE.Atlantean;
            case 2:
                return RelicsController.RELIC_TYPE.Frozen;
            case 3:
                return RelicsController.RELIC_TYPE.Stormy;
            case 4:
                return RelicsController.RELIC_TYPE.Abyssal;
            case 5:
                return RelicsController.RELIC_TYPE.Barnacle;
            case 6:
                return RelicsController.RELIC_TYPE.Volcanic;
            case 7:
                return RelicsController.RELIC_TYPE.Aurelia;
            case 8:
                return RelicsController.RELIC_TYPE.Giger;
            case 9:
                return RelicsController.RELIC_TYPE.Prehistoric;
            case 10:
                return RelicsController.RELIC_TYPE.Meteor;
        }
    }


}
