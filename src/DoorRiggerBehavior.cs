/*
 * Sets rigged after the base class rigs the instantiated object.
 */
using UnityEngine;

public class DoorRiggerBehavior : SubInteriorRigger {

    public override void RigMyInstantiatedObject() {
        base.RigMyInstantiatedObject();
        rigged = true;
    }
}
