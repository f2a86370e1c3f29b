/*
 * Rigs the weapons console through the base rigger, then marks this rigger as rigged.
 */
using UnityEngine;

public class WeaponsConsoleRiggerBehavior : SubInteriorRigger
{
	public override void RigMyInstantiatedObject ()
	{
		base.RigMyInstantiatedObject ();
		rigged = true;
	}
}
