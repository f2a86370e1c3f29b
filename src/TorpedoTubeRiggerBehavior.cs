/*
 * After the base rigging of the instantiated object, sets rigged to true.
 */
using UnityEngine;

public class TorpedoTubeRiggerBehavior : SubInteriorRigger
{
    public override void RigMyInstantiatedObject()
    {
        base.RigMyInstantiatedObject();

        rigged = true;
    }
}
