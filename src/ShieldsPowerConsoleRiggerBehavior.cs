/*
 * Runs the base rigging for its instantiated object, then marks itself rigged.
 */
using UnityEngine;

public class ShieldsPowerConsoleRiggerBehavior : SubInteriorRigger {
    public override void RigMyInstantiatedObject() {
        base.RigMyInstantiatedObject();
        rigged = true;
    }
}
