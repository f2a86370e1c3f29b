/*
 * Runs the base interior rigging, then flags this torpedo dispenser as rigged.
 */
using UnityEngine;

public class TorpedoDispenserRiggerBehavior : SubInteriorRigger
{
    public override void RigMyInstantiatedObject()
    {
        base.RigMyInstantiatedObject();

        rigged = true;
    }
}
