/*
 * Animation event receiver that tells its tentacle the animation has ended so the tentacle can
 * remove itself.
 */
using UnityEngine;

public class LairGuardianTentacleAnimatorBehavior : MonoBehaviour {

    public LairGuardianTentacleBehavior tentacleBehavior;

    public void AnimationEnded() {
        tentacleBehavior.AnimationEndedDeleteObject();
    }
}
