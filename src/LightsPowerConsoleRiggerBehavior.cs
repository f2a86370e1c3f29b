/*
 * Runs the base rigging, then marks the console as rigged.
 */
using UnityEngine;

public class LightsPowerConsoleRiggerBehavior : SubInteriorRigger {

    public override void RigMyInstantiatedObject() {
        base.RigMyInstantiatedObject();
        rigged = true;
    }
}
