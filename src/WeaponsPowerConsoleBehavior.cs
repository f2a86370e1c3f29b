/*
 * A weapons power console that keeps its own synced powerAmount, instead of a field on subStats,
 * and shows that value as a sprite. Each frame the server caps powerAmount at 2 and returns one
 * unit per frame to the sub's general pool. Then every instance redraws and runs the inherited
 * engage and death checks. The local occupant's Up/Down presses go to the server as a command that
 * names this console. Overlap is checked on the physics step, and the sprites switch to
 * atomiqueSprites when the shield reports vessel index 5. NetworkpowerAmount, OnSerialize and
 * OnDeserialize carry powerAmount under dirty bit 8.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

public partial class WeaponsPowerConsoleBehavior : PowerConsole
{
    /// <summary>
    /// Server writes go through NetworkpowerAmount so that bit 8 is marked dirty and clients
    /// receive the value; a direct assignment is not sent.
    /// </summary>
    [SyncVar]
    public int powerAmount;

    SpriteRenderer myRenderer;

    public Sprite[] regularSprites;
    public Sprite[] atomiqueSprites;
    private Sprite[] mySprites;

    void Start()
    {
        myRenderer = GetComponent<SpriteRenderer>();

        mySprites = regularSprites;
        InitializePowerConsole();
        StartCoroutine(SetSpritesWhenShieldIsAvailable());
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    void Update()
    {
        if(isServer && GameControllerBehavior.subStats != null)
        {
            GetOverchargeCount();

            // Only one unit moves back per frame, so a value of 4 takes two frames to reach 2.
            if(powerAmount > 2)
            {
                subStats.NetworksubPower = subStats.subPower + 1;
                NetworkpowerAmount = powerAmount - 1;
            }
        }
        SetSpriteFromPower();

        ListenForEngageDisengage();

        ListenForDeathOrDisconnect();

        if(occupied && playerUsing == myPlayer && !ChatBoxSwitch.isChatting)
        {
            if(hardInput.GetKeyDown("Up") || DPadScript.up)
            {
                // Up stops at 2, the server's cap, and needs a spare unit in subPower.
                if(subStats.subPower > 0 && powerAmount < 2)
                {
                    NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestPowerChangeConsole(gameObject, true);
                    ArrowsBehavior.AnimateUp();
                }
            }

            if(hardInput.GetKeyDown("Down") || DPadScript.down)
            {
                // Down never takes powerAmount below overChargeCount, so overcharge units stay
                // until RemoveOverchargePower takes them.
                if(powerAmount > 0 && powerAmount > overChargeCount)
                {
                    NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestPowerChangeConsole(gameObject, false);
                    ArrowsBehavior.AnimateDown();
                }
            }
        }
    }

    void FixedUpdate()
    {
        ListenForPlayerOverlap();
    }

    public override void AddOverchargePower()
    {
        NetworkpowerAmount = powerAmount + 1;
    }

    public override void RemoveOverchargePower()
    {
        NetworkpowerAmount = powerAmount - 1;
    }

    void SetSpriteFromPower()
    {
        if(subStats != null)
        {
            // Clamped to the size of the array: with three sprites, a powerAmount of 3 shows index
            // 2.
            int powIndex = Mathf.Clamp(powerAmount, 0, mySprites.Length - 1);
            myRenderer.sprite = mySprites[powIndex];
        }
    }

    IEnumerator SetSpritesWhenShieldIsAvailable()
    {
        yield return null;
        while(GameControllerBehavior.shieldBehavior == null)
        {
            yield return null;
        }

        if(GameControllerBehavior.shieldBehavior.syncVesselIndex == 5)
        {
            mySprites = atomiqueSprites;
        }
    }

    private void UNetVersion()
    {
    }

    public int NetworkpowerAmount
    {
        get
        {
            return powerAmount;
        }
        set
        {
            // When the value differs from the current one, SetSyncVar stores it and raises dirty
            // bit 8 for the next OnSerialize.
            SetSyncVar(value, ref powerAmount, 8u);
        }
    }

    /// <summary>
    /// The base class's data is written first. On a full update powerAmount follows with no mask.
    /// Otherwise a packed dirty mask is always written, and powerAmount follows only when bit 8 is
    /// set. The return value tells whether this class or the base wrote any change.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        bool result = base.OnSerialize(writer, forceAll);
        if (forceAll)
        {
            writer.WritePackedUInt32((uint)powerAmount);
            return true;
        }
        bool flag = false;
        if ((syncVarDirtyBits & 8u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)powerAmount);
        }
        if (!flag)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return flag || result;
    }

    /// <summary>
    /// Reads in the same order OnSerialize writes: the base data, then either the bare value on the
    /// initial state or a mask whose bit 8 says whether a value follows.
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        base.OnDeserialize(reader, initialState);
        if (initialState)
        {
            powerAmount = (int)reader.ReadPackedUInt32();
            return;
        }
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 8) != 0)
        {
            powerAmount = (int)reader.ReadPackedUInt32();
        }
    }
}
