/*
 * A water pump weapon that plays its attack animation and drains puddles. On the owning player's
 * client, it asks the server to show the pump animation to others and sends a puddle's new volume
 * and scale to the server.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterPumpBehavior : WeaponParent
{
    [Header("Properties which MUST be rigged")]
    public PumpWaterTriggerBehavior myTriggerBehavior;
    public Animator myAnimator;

    [Header("Adjustable settings")]
    public int waterDrainAmount = 5;

	protected override HashSet<string> SetInteractableObjects ()
	{
		HashSet<string> interactableObjects = new HashSet<string> ();
		interactableObjects.Add ("InteriorEnemy");
		interactableObjects.Add ("InteractableWall");
		interactableObjects.Add ("InteractableGround");
		interactableObjects.Add ("Ground");
		interactableObjects.Add ("Wall");
		interactableObjects.Add ("GroundAngle");
		return interactableObjects;
	}

    public override void Action()
    {
        // The animation runs locally on every client that calls Action, but only the owner sends
        // the network request.
        myAnimator.SetTrigger("Attack");

        if(isMyPlayer == true)
        {
            NetworkManagerBehavior.myChannel4Networking.CallCmdAnimateWaterPump();
        }
    }

    public void DecreasePuddleVolume(PuddleBehavior puddle)
    {
        if(isMyPlayer == true && puddle != null)
        {
            // Calls DecreaseVolume waterDrainAmount times. With the default 5, one pump lowers a
            // puddle by five steps before the result is sent.
            for(int i = 0; i < waterDrainAmount; i += 1)
            {
                puddle.DecreaseVolume();
            }
            // Sends the puddle's volume and scale as they are after draining.
            NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestNewPuddleVolume(puddle.gameObject, puddle.volume, puddle.gameObject.transform.localScale);
        }
    }

    public void CreateSteam()
    {
        Debug.Log("Creating water pump steam");
    }

	public override ArmInteraction GetArmInteraction(){
		return ArmInteraction.aim;
	}

}
