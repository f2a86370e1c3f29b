/*
 * Runs the base rigging for the spawned object, then marks this rigger as rigged.
 */
using UnityEngine;

public class MainPowerConsoleRiggerBehavior : SubInteriorRigger
{

    public override void RigMyInstantiatedObject()
    {
        base.RigMyInstantiatedObject();
        rigged = true;
    }
}
