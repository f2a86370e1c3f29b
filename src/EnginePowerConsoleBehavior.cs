/*
 * Engine power console built on PowerConsole. Each frame the server moves any engine power above 3
 * back into the sub's spare pool, the sprite tracks the engine level, and the local occupant
 * shifts power with Up and Down. The sprite set switches to atomiqueSprites once shieldBehavior
 * exists and reports syncVesselIndex 5.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

public class EnginePowerConsoleBehavior : PowerConsole
{
    //Script for the engine power console
    
    SpriteRenderer myRenderer;

    public Sprite[] regularSprites;
    public Sprite[] atomiqueSprites;
    private Sprite[] mySprites;

    void Start()
    {
        myRenderer = GetComponent<SpriteRenderer>();

        //Assign mySprites to regularSprites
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
            //Check the network power levels for the subsystem and move/transfer power

            int engP = GameControllerBehavior.subStats.subEnginePower;

            // Trims one unit per frame, moving it to subPower so the total is kept. For example,
            // engine 5 becomes 4 and then 3 over two frames.
            if(engP > 3)
            {
                //Networking
                subStats.NetworksubPower = subStats.subPower + 1;
                subStats.NetworksubEnginePower = subStats.subEnginePower - 1;
            }
        }
        SetSpriteFromPower();

        ListenForEngageDisengage();

        ListenForDeathOrDisconnect();

        //Use the keyboard to modify my subsystem stats or disengage
        if(occupied && playerUsing == myPlayer && !ChatBoxSwitch.isChatting)
        {
            //Increase power
            if(hardInput.GetKeyDown("Up") || DPadScript.up)
            {
                //Sub and Subsystem requirements for power transfer
                if(subStats.subPower > 0 && subStats.subEnginePower < 3)
                {
                    // Up only if spare power exists and the engine is below 3.
                    RequestPowerChange(3, true);
                    ArrowsBehavior.AnimateUp();
                }
            }

            //Lower power
            if(hardInput.GetKeyDown("Down") || DPadScript.down)
            {
                // Down is blocked at overChargeCount, refreshed by GetOverchargeCount on the
                // server, so overcharged units cannot be withdrawn here.
                if(subStats.subEnginePower > 0 && subStats.subEnginePower > overChargeCount)
                {
                    RequestPowerChange(3, false);
                    ArrowsBehavior.AnimateDown();
                }
            }
        }
    }

    void FixedUpdate()
    {
        ListenForPlayerOverlap();
    }

    /// <summary>
    /// Adds one unit directly to engine power without drawing from subPower.
    /// </summary>
    public override void AddOverchargePower()
    {
        //Networking
        subStats.NetworksubEnginePower = subStats.subEnginePower + 1;
    }

    public override void RemoveOverchargePower()
    {
        //Networking
        subStats.NetworksubEnginePower = subStats.subEnginePower - 1;
    }

    void SetSpriteFromPower()
    {
        if(subStats != null)
        {
            // Clamped to 0–3, so mySprites needs four entries. For example, engine 5 before
            // trimming shows sprite 3.
            int powIndex = Mathf.Clamp(subStats.subEnginePower, 0, 3);
            myRenderer.sprite = mySprites[powIndex];
        }
    }

    IEnumerator SetSpritesWhenShieldIsAvailable()
    {
        // Skips one frame, then polls every frame until the shield exists.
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
}
