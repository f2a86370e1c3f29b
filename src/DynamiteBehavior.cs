/*
 * Throws dynamite for the player who holds it, and replays throws made by other players. Action
 * builds the thrown object and pushes it toward a target point. For the local player it uses the
 * mouse position and then sends the throw to the server. For a remote copy it uses the stored
 * netMouseX/netMouseY values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DynamiteBehavior : WeaponParent
{
    public GameObject dynamiteThrown;
    public float netMouseX;
    public float netMouseY;
    private HashSet<string> emptySet = new HashSet<string>();

    public override void Action()
    {
        
        // Remote copies skip the shootReady check, so a replicated throw always spawns, even while
        // that copy's own cooldown is running.
        if (shootReady || !isMyPlayer)
        {
            ResetShoot();

            if (dynamiteThrown != null)
            {
                GameObject thrownDynamite = Instantiate(dynamiteThrown, transform.position, Quaternion.identity);
                thrownDynamiteBehavior thrownDynamiteScript = thrownDynamite.GetComponent<thrownDynamiteBehavior>();
                if(isMyPlayer)
                {
                    // The owner and the isMyPlayer flag are set only on the local thrower, so only
                    // that instance's dynamite is tied to a player.
                    thrownDynamiteScript.myPlayer = NetworkManagerBehavior.myLocalPlayer;
                    thrownDynamiteScript.isMyPlayer = isMyPlayer;
                    thrownDynamiteScript.AddForce(mousePosition);

                    // The command to the server comes after the local throw has spawned, so the
                    // thrower sees the dynamite at once.
                    NetworkManagerBehavior.myPlayerNetworking.CallCmdThrowDynamite(NetworkManagerBehavior.myLocalPlayer, mousePosition);
                } else
                {
                    thrownDynamiteScript.AddForce(new Vector2(netMouseX, netMouseY));
                }
            }
        }
    }

    /// <summary>
    /// Gives the base class an empty tag set; one instance is kept and reused for every call.
    /// </summary>
    protected override HashSet<string> SetInteractableObjects()
    {
        return emptySet;
    }

    public override ArmInteraction GetArmInteraction() 
    {
        return ArmInteraction.aim;
    }
}
