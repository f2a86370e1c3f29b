/*
 * Animation event receiver that, on the server only, tells the boss a lower-body animation started
 * or sends the RPC that clears its staggered state.
 */
using UnityEngine;

public class LairGuardianLowerAnimatorBehavior : MonoBehaviour {

    public LairGuardianBossBehavior bossBehavior;

    public void AnimationStartedSend() {
        if (bossBehavior.isServer) {
            bossBehavior.BottomAnimationStarted();
        }
    }

    public void AnimationSetStaggeredFalse() {
        if (bossBehavior.isServer) {
            bossBehavior.CallRpcSetStaggeredFalse();
        }
    }
}
