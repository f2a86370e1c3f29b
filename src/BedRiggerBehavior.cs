/*
 * Rigs the bed through the base rigger, then marks it as rigged.
 */
using UnityEngine;

public class BedRiggerBehavior : SubInteriorRigger {
    public override void RigMyInstantiatedObject() {
        base.RigMyInstantiatedObject();
        this.rigged = true;
    }

}
