/*
 * Configures a weapon that interacts with enemy, wall and ground tags and aims the arm.
 * WeaponAwake clears destroyWithoutPlayer, and Action has an empty body even for its own player.
 */
using System.Collections.Generic;
using UnityEngine;

public class PhonographBehavior : WeaponParent 
{
	protected override void WeaponAwake()
	{
		destroyWithoutPlayer = false;
	}

	protected override HashSet<string> SetInteractableObjects()
	{
		HashSet<string> retSet = new HashSet<string>();
		retSet.Add("InteriorEnemy");
		retSet.Add("InteractableWall");
		retSet.Add("InteractableGround");
		retSet.Add("Ground");
		retSet.Add("Wall");
		retSet.Add("GroundAngle");
		
		return retSet;
	}

	public override void Action()
	{
		if(isMyPlayer)
		{
		}
	}

	public override ArmInteraction GetArmInteraction()
	{
		return ArmInteraction.aim;
	}
}
