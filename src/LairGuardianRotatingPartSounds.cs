/*
 * Makes a rotating part's sound louder and higher-pitched the faster it turns. Each frame it
 * measures how much the z component of localRotation changed since the last frame. That change is
 * scaled against the largest change seen so far and eased toward the target volume and pitch.
 */
using UnityEngine;

public class LairGuardianRotatingPartSounds : MonoBehaviour {

    public AudioSource rotationSound;

    float maxAngleChangeRecorded;
    float prevAngle;
    float currentAngleDiff;
    public float maxVolumeMultiplier = 0.5f;
    public float minPitch = 0.6f;
    public float maxPitch = 1.0f;

    public float lerpSpeed = 1f;

    /// <summary>
    /// The first three frames are not recorded as the maximum, so a jump at start-up does not fix
    /// the scale.
    /// </summary>
    int numFramesToIgnore = 3;

	// Use this for initialization
	void Start () {
        prevAngle = transform.localRotation.z;
        rotationSound.volume = 0f;
    }

    // Update is called once per frame
    void Update() {
        currentAngleDiff = Mathf.Abs(Mathf.DeltaAngle(transform.localRotation.z, prevAngle));

        if (numFramesToIgnore > 0) {
            numFramesToIgnore--;
        } else {
            if (currentAngleDiff > maxAngleChangeRecorded) {
                maxAngleChangeRecorded = currentAngleDiff;
            }
        }

        // The small constant avoids dividing by zero before any maximum is recorded. Example: a
        // change of 0.02 with a maximum of 0.04 gives 0.5, a target volume of 0.25 with the
        // default multiplier, and a target pitch of 0.8.
        float lerpedAngleDiff = currentAngleDiff / (maxAngleChangeRecorded + .0001f);
        lerpedAngleDiff = Mathf.Clamp01(lerpedAngleDiff);

        float finalVolume = Mathf.Clamp(lerpedAngleDiff * maxVolumeMultiplier, 0f, maxVolumeMultiplier);
        // Volume and pitch move toward their targets at a rate set by deltaTime times lerpSpeed
        // rather than jumping.
        rotationSound.volume = Mathf.Lerp(rotationSound.volume, finalVolume, Time.deltaTime * lerpSpeed);

        float rotationPitch = Mathf.Lerp(minPitch, maxPitch, lerpedAngleDiff);
        rotationSound.pitch = Mathf.Lerp(rotationSound.pitch, rotationPitch, Time.deltaTime * lerpSpeed);

        
    }

    private void LateUpdate() {
        // The angle is stored in LateUpdate, after this component's Update, so the next Update
        // measures a one-frame change.
        prevAngle = transform.localRotation.z;
    }
}
