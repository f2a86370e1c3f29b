using UnityEngine;
using UnityEngine.UI;

public class UIGearBehavior : MonoBehaviour
{
    private CannonBehaviour myCannon;
    private Rigidbody2D cannonRB;

    public float rotationSpeedMultiplier = 1f;
    public float sinAdd = .1f; //an addition applied to the sin of the angle, so that the angularvelocity slows down to 90% at 90 degrees instead of all the way to 0

    public float maxPitch = 2f;
    public float minPitch = 1f;
    public float pitchDiffDueToAngle = .05f; //different pitch due to angle: 3 degrees off is .05 difference in pitch

    public float maxRecordedAngularVel = 1f;

    RectTransform tf;

    public float avgVolume = .3f;
    public float desiredPan = .6f;

    public AudioSource[] duplicateGearSounds;
    float lastSoundAngle; //trigger sound every 32.73 offset in angle of gear
    int soundIndex; //for making sounds go in order of the array

    private void Awake()
    {
        tf = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (GameControllerBehavior.cannon != null && GameControllerBehavior.cannon != myCannon)
        {
            myCannon = GameControllerBehavior.cannon.GetComponent<CannonBehaviour>();

            if (myCannon != null)
            {
                //fancy math to trace the sine wave over 32.73 degree intervals
                float sineAngle = Mathf.Sin(Mathf.Deg2Rad * ((tf.localRotation.eulerAngles.z % 32.73f) * 10f));

                //sine angle slows the overall angular velocity down
                sineAngle = Mathf.Abs(sineAngle);
                // abs(sin) over (z mod 32.73)*10 dips to zero twice per interval; sinAdd keeps the
                // speed factor at least sinAdd.
                sineAngle += sinAdd;

                float rotateAmount = myCannon.angularVel * rotationSpeedMultiplier * sineAngle;

                Quaternion newRot = Quaternion.Euler(0f, 0f, tf.eulerAngles.z + rotateAmount);
                tf.localRotation = newRot;
                
                //track the maximum v. for sound purposes
                if (myCannon.angularVel > maxRecordedAngularVel)
                {
                    // The recorded maximum only grows. Starting positive, the ratio below never
                    // divides by zero.
                    maxRecordedAngularVel = myCannon.angularVel;
                }

                //play a sound every 32.73 degrees of rotation
                //handle audio
                if (Mathf.Abs(Mathf.DeltaAngle(tf.localRotation.eulerAngles.z, lastSoundAngle)) >= 32.73f)
                {
                    // DeltaAngle takes the shortest arc, so crossing 0/360 still counts toward the
                    // 32.73 threshold.
                    lastSoundAngle = tf.localRotation.eulerAngles.z;
                    // Incremented before use, so playback starts at index 1. The array needs at
                    // least one AudioSource.
                    soundIndex += 1;

                    if (soundIndex >= duplicateGearSounds.Length)
                    {
                        soundIndex = 0;
                    }

                    AudioSource thisSound = duplicateGearSounds[soundIndex];

                    //We need to vary pitch, play a sound, and stop it quickly to play it again -- which is how we can make many instances of the same sound rapidly
                    //decided by:  angular vel; an offset added by the angle
                    float modifiedPitch = ((maxPitch - minPitch) * (Mathf.Abs(myCannon.angularVel) / Mathf.Abs(maxRecordedAngularVel))) + minPitch;
                    // Example: z = 180° is 3.1416 rad, times .05 ≈ .157 extra pitch.
                    float addedPitch = pitchDiffDueToAngle * (Mathf.Deg2Rad * tf.localRotation.eulerAngles.z);

                    // Example: speed at half the recorded max gives (2-1)*.5+1 = 1.5, plus the
                    // angle term.
                    modifiedPitch += addedPitch;

                    // Near 360° the angle term alone adds about .31, so the clamp keeps the result
                    // within minPitch..maxPitch.
                    float finalPitch = Mathf.Clamp(modifiedPitch, minPitch, maxPitch);
                    float finalVolume = Random.Range(avgVolume*1.1f, avgVolume*.9f);

                    thisSound.volume = finalVolume;
                    thisSound.pitch = finalPitch;
                    thisSound.panStereo = desiredPan;
                    thisSound.Stop();
                    thisSound.Play();
                }
            }
        }
    }
}
