/*
 * Plays the boss's stomp effects from animation events. Each of the four stomp methods gives the
 * shared stomp sound a new random pitch, plays it, and plays its own particle system. A helper
 * shakes the interior camera when the local player is within a squared-distance threshold of a
 * given particle system.
 */
using UnityEngine;

public class LairGuardianFootSoundBehavior : MonoBehaviour {

    public AudioSource stompSound;
    public float randomPitchMin;
    public float randomPitchMax;
    /// <summary>
    /// Compared against a squared distance, so the default 10 means a radius of about 3.16 units.
    /// </summary>
    public float sqrDistanceForCameraShake = 10f;

    public ParticleSystem stompPart;
    public ParticleSystem stompPart2;
    public ParticleSystem stompPart3;
    public ParticleSystem stompPart4;

    public void PlayStompLeft1() {
        // Pitch is drawn again every stomp from [randomPitchMin, randomPitchMax].
        stompSound.pitch = Random.Range(randomPitchMin, randomPitchMax);
        stompSound.Play();
        stompPart.Play();
    }

    public void PlayStompLeft2() {
        stompSound.pitch = Random.Range(randomPitchMin, randomPitchMax);
        stompSound.Play();
        stompPart2.Play();
    }

    public void PlayStompRight1() {
        stompSound.pitch = Random.Range(randomPitchMin, randomPitchMax);
        stompSound.Play();
        stompPart3.Play();
    }

    public void PlayStompRight2() {
        stompSound.pitch = Random.Range(randomPitchMin, randomPitchMax);
        stompSound.Play();
        stompPart4.Play();
    }

    private void ShakeCameraIfPlayerIsClose(ParticleSystem currentStompPart) {
        // The Vector3 difference becomes a Vector2, so only x and y count toward the distance.
        float sqrDist = Vector2.SqrMagnitude(NetworkManagerBehavior.myLocalPlayer.transform.position - currentStompPart.transform.position);
        if (sqrDist < sqrDistanceForCameraShake) {
            GameControllerBehavior.interiorCameraFollower.ShakeVeryGentle();
        }
    }
}
