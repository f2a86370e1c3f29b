/*
 * A console that lets its occupant move sub power into or out of shields and shows the shield
 * level as a sprite. Each frame the server first pulls any shields power above 3 back into the
 * general pool. Then every instance redraws the sprite and runs the inherited engage and death
 * checks. For the local occupant who is not typing in chat, Up/Down presses become power requests.
 * Player overlap is checked on the physics step. The sprite set switches to atomiqueSprites once
 * the shield object reports vessel index 5.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

public class ShieldsPowerConsoleBehavior : PowerConsole
{
    SpriteRenderer myRenderer;

    public Sprite[] regularSprites;
    public Sprite[] atomiqueSprites;
    /// <summary>
    /// Starts as regularSprites until the coroutine swaps it; it needs indices 0 to 3 because
    /// SetSpriteFromPower clamps to 3.
    /// </summary>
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

            int shieldsP = GameControllerBehavior.subStats.subShieldsPower;

            // Only one unit moves per frame, so shields at 5 take two frames to settle back at 3.
            if(shieldsP > 3)
            {
                subStats.NetworksubPower = subStats.subPower + 1;
                subStats.NetworksubShieldsPower = subStats.subShieldsPower - 1;
            }
        }
        SetSpriteFromPower();

        ListenForEngageDisengage();

        ListenForDeathOrDisconnect();

        if(occupied && playerUsing == myPlayer && !ChatBoxSwitch.isChatting)
        {
            if(hardInput.GetKeyDown("Up") || DPadScript.up)
            {
                // Up needs a spare unit in subPower and stops at 3, the same ceiling the server
                // enforces above.
                if(subStats.subPower > 0 && subStats.subShieldsPower < 3)
                {
                    RequestPowerChange(1, true);
                    ArrowsBehavior.AnimateUp();
                }
            }

            if(hardInput.GetKeyDown("Down") || DPadScript.down)
            {
                // Down never takes shields below overChargeCount: with 2 overcharge units and 2
                // shields, pressing Down does nothing.
                if(subStats.subShieldsPower > 0 && subStats.subShieldsPower > overChargeCount)
                {
                    RequestPowerChange(1, false);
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
        subStats.NetworksubShieldsPower = subStats.subShieldsPower + 1;
    }

    public override void RemoveOverchargePower()
    {
        subStats.NetworksubShieldsPower = subStats.subShieldsPower - 1;
    }

    void SetSpriteFromPower()
    {
        if(subStats != null)
        {
            // A shields value of 5 still shows sprite 3, and a negative value shows sprite 0.
            int powIndex = Mathf.Clamp(subStats.subShieldsPower, 0, 3);
            myRenderer.sprite = mySprites[powIndex];
        }
    }

    IEnumerator SetSpritesWhenShieldIsAvailable()
    {
        // Waits one frame, then polls every frame until the shield object exists; until then the
        // regular sprites stay.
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
