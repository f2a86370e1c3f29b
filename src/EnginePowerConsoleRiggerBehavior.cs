/*
 * Runs the base rigging, then marks this console as rigged.
 */
using UnityEngine;

public class EnginePowerConsoleRiggerBehavior : SubInteriorRigger
{

    public override void RigMyInstantiatedObject()
    {
		base.RigMyInstantiatedObject();
		rigged = true;
    }

}
