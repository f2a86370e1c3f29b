/*
 * Console that gives submarine steering to whoever engages it. It runs the base console's setup
 * and per-frame listeners, records the driver on the game controller, and asks the server for
 * submarine control or gives it up only when the local player engages or leaves.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;

public class NavigationConsoleBehavior : Console
{
    void Start()
    {
        InitializeConsole();
    }

    void Update()
    {
        ListenForEngageDisengage();

        ListenForDeathOrDisconnect();
    }

    void FixedUpdate()
    {
        ListenForPlayerOverlap();
    }

    //Whoever engages this console steers the submarine
    public override void Engage(GameObject newPlayerUsing)
    {
        base.Engage(newPlayerUsing);
        GameControllerBehavior.playerInNavigation = newPlayerUsing;
        // Other players' engagements are only recorded; the control request and driving tip happen
        // for the local player alone.
        if(newPlayerUsing == myPlayer)
        {
            NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestSubmarineControl(NetworkManagerBehavior.myLocalPlayer, true);
            MoveCharacter.viewingSub = false;
            MoveCharacter moveChar = newPlayerUsing.GetComponent<MoveCharacter>();
            if(moveChar != null)
            {
                moveChar.DrivingTip();
            }
        }
    }

    public override void Disengage()
    {
        // The release request is sent before the base console drops the player.
        if(playerUsing != null && playerUsing == myPlayer)
        {
            NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestSubmarineControl(NetworkManagerBehavior.myLocalPlayer, false);
            MoveCharacter.viewingSub = false;
        }
        base.Disengage();
        GameControllerBehavior.playerInNavigation = null;
    }
}
