using UnityEngine;

public class WeaponsPowerConsoleRiggerBehavior : SubInteriorRigger 
{
	public override void RigMyInstantiatedObject ()
	{
		// The base rigging runs first, and only then is the object marked as rigged.
		base.RigMyInstantiatedObject ();
		rigged = true;
	}
}
