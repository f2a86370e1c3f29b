/*
 * Receives the boss's upper-body animation events. Grab checks go to HoldPlayerBehavior and the
 * fist damage window goes to PunchPlayerBehavior. Releasing a grabbed player and reporting that an
 * animation started happen on the server only. Particles, roar and wind-up sounds with random
 * pitch, and a slam object at the hold point are played locally.
 */
using UnityEngine;

public partial class LairGuardianUpperAnimatorBehavior : MonoBehaviour {

    public HoldPlayerBehavior holdPlayer;
    public LairGuardianBossBehavior bossBehavior;
    public ParticleSystem steamPart;
    public ParticleSystem impactPart;
    public AudioSource roarSound;
    public AudioSource punchWindUpSound;
    public PunchPlayerBehavior punchBehav;
    public GameObject SlamObjectPrefab;

    public void AnimationEventStartPlayerChecking() {
        holdPlayer.AnimationCheckForPlayerOverlap();
    }

    public void AnimationEventStopPlayerChecking() {
        holdPlayer.AnimationStopCheckingForOverlap();
    }

    public void AnimationEventLetGo() {
        if (bossBehavior.isServer) {
            // Going through the Network property, rather than the field, lets the release sync to
            // clients.
            bossBehavior.NetworkplayerBeingGrabbed = null;
        }
    }

    public void AnimationStartedSend() {
        if (bossBehavior.isServer) {
            bossBehavior.TopAnimationStarted();
        }
    }

    public void SpawnSlamObject() {
        if (SlamObjectPrefab != null) {
            // Instantiate without NetworkServer.Spawn, so each instance that runs this event makes
            // its own local copy.
            Instantiate(SlamObjectPrefab, holdPlayer.transform.position, Quaternion.identity);
        } else {
            Debug.LogError("GameObject SlamObjectPrefab was null when running LairGuardianUpperAnimatorBehavior.SpawnSlamObject()");
        }
    }

    public void SteamParticlesPlay() {
        steamPart.Play();
    }

    public void ImpactParticlesPlay() {
        impactPart.Play();
    }

    public void Roar() {
        // Roar pitch varies between 0.8 and 1.1; the punch wind-up below varies between 1 and 1.2.
        roarSound.pitch = Random.Range(0.8f, 1.1f);
        roarSound.Play();
    }

    public void PunchWindup() {
        punchWindUpSound.pitch = Random.Range(1f, 1.2f);
        punchWindUpSound.Play();
    }

    public void EnableFistDamage() {
        punchBehav.AnimationDealDamage();
    }

    public void DisableFistDamage() {
        punchBehav.AnimationStopDealingDamage();
    }
}
