/*
 * Lights power console built on PowerConsole. It feeds subLightsPower to the Animator and, on the
 * server, returns any lights power above 3 to the spare pool. The local occupant moves one unit at
 * a time with Up and Down.
 */
using UnityEngine;
using UnityEngine.Networking;

public class LightConsoleBehavior : PowerConsole
{

    Animator anim;
    int lightsPowerHash;

    void Start()
    {
        InitializePowerConsole();
        anim = GetComponent<Animator>();
        lightsPowerHash = Animator.StringToHash("lightsPower");
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    void Update()
    {
        if(subStats != null)
        {
            // Sets the lightsPower Animator parameter every frame from the synced stat.
            anim.SetInteger(lightsPowerHash, subStats.subLightsPower);
        }

        if(isServer && GameControllerBehavior.subStats != null)
        {
            GetOverchargeCount();
            int lightsP = GameControllerBehavior.subStats.subLightsPower;

            // Moves one unit per frame from lights back to subPower while lights exceed 3.
            if(lightsP > 3)
            {
                //Networking
                subStats.NetworksubPower = subStats.subPower + 1;
                subStats.NetworksubLightsPower = subStats.subLightsPower - 1;
            }
        }

        ListenForEngageDisengage();

        ListenForDeathOrDisconnect();

        //Use the keyboard to modify my subsystem stats or disengage
        if(occupied && playerUsing == myPlayer && !ChatBoxSwitch.isChatting)
        {
            if(hardInput.GetKeyDown("Up") || DPadScript.up)
            {
                //Sub and Subsystem requirements for power transfer
                if(subStats.subPower > 0 && subStats.subLightsPower < 1)
                {
                    // Up needs spare power and lights at 0, so a player can only raise lights to
                    // 1.
                    RequestPowerChange(2, true);
                    ArrowsBehavior.AnimateUp();
                }
            }

            //Lower power
            if(hardInput.GetKeyDown("Down") || DPadScript.down)
            {
                // Lowering stops at overChargeCount, keeping overcharged units in place.
                if(subStats.subLightsPower > 0 && subStats.subLightsPower > overChargeCount)
                {
                    RequestPowerChange(2, false);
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
    /// Adds one unit directly to lights power without drawing from subPower.
    /// </summary>
    public override void AddOverchargePower()
    {
        //Networking
        subStats.NetworksubLightsPower = subStats.subLightsPower + 1;
    }

    public override void RemoveOverchargePower()
    {
        //Networking
        subStats.NetworksubLightsPower = subStats.subLightsPower - 1;
    }
}
