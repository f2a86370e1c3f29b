/*
 * Performs the shared SubInteriorRigger setup, then marks the tube controller rigged.
 */
using UnityEngine;

public class TorpedoTubeControllerRiggerBehavior : SubInteriorRigger
{
    public override void RigMyInstantiatedObject()
    {
        base.RigMyInstantiatedObject();

        rigged = true;
    }
}
