/*
 * Tracks underwater breath and a set of afflictions, for the local player only. FixedUpdate
 * collects colliders on the water layer, and Update reads them. Touching a Puddle or Water Drop
 * tagged object drains breath and then runs a drown timer that deals one damage each time it
 * expires; out of water, both timers refill. Each affliction method sets its flag once, shows a
 * face object and schedules a named effect on the mouth script. CureAllAfflictions clears the
 * flags, overlays and pending effects.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrownBehavior : MonoBehaviour {
    public HealthController healthController;
    public MoveCharacter moveScript;
    public MouthBehavior mouthScript;
    public float checkRadius = 0.2f;

    public LayerMask waterLayer;
    public Collider2D[] collisions;
    public bool isSubmerged;

    public float breathTime = 10f;
    public float drownTime = 3f;
    public float breathTimer = 10f;
    public float drownTimer = 3f;

    public GameObject[] afflictionFaces;
    public Image seaSickOverlay;
    public Image hypothermiaOverlay;
    public Image curseOverlay;
    public Image barnacleOverlay;

    public bool seaSick;
    public bool hypothermia;
    public bool cursed;
    public bool barnacleInfected;
    public bool bloodSick;
    public bool oilSick;
    public bool jellySick;
    public bool ancientSick;
    public bool heatSick;
    public bool madness;
    public bool timeSick;

    void Awake() {
        healthController = transform.root.GetComponent<HealthController>();
        moveScript = transform.root.GetComponent<MoveCharacter>();
        mouthScript = transform.root.GetComponentInChildren<MouthBehavior>();
    }

    void Update() {
        // Remote copies of the character fail this check, so they never run the drowning logic or
        // take damage here.
        if (transform.root.gameObject == NetworkManagerBehavior.myLocalPlayer) {
            CheckForSubmerged();

            if (isSubmerged) {
                // With breathTime 10 and drownTime 3, breath runs out after 10 seconds underwater;
                // after that, each 3-second drown countdown ends in one point of damage and
                // restarts.
                if (breathTimer > 0) {
                    breathTimer -= Time.deltaTime;
                } else {
                    if (drownTimer > 0) {
                        // Pins breath at zero, since the last decrement may have overshot below
                        // it.
                        breathTimer = 0;
                        drownTimer -= Time.deltaTime;
                    } else {
                        drownTimer = drownTime;
                        TakeDamage();
                    }
                }
            } else {
                // The refill cap includes GlobalStats.breathBooster: with a booster of 5, breath
                // can rise to 15 seconds.
                if (breathTimer < breathTime + GlobalStats.breathBooster) {
                    breathTimer += Time.deltaTime;
                }
                if (drownTimer < drownTime) {
                    drownTimer += Time.deltaTime;
                }
            }
        }
    }

    void FixedUpdate() {
        if (transform.root.gameObject == NetworkManagerBehavior.myLocalPlayer) {
            // The physics query runs on the fixed step, so Update works from the latest stored
            // result, which may come from an earlier frame.
            collisions = Physics2D.OverlapCircleAll(transform.position, checkRadius, waterLayer);
        }
    }

    void TakeDamage() {
        if (healthController != null) {
            healthController.ApplyDamage(1, true, transform.position, gameObject, false);
        } else {
            Debug.LogError("HealthController healthController was null when running DrownBehavior.TakeDamage()");
        }
    }

    void CheckForSubmerged() {
        // The flag is reset first so that leaving the water clears it, and the loop returns at the
        // first water hit.
        isSubmerged = false;
        if (collisions != null && collisions.Length > 0) {
            foreach (Collider2D hit in collisions) {
                if (hit != null) {
                    if (hit.gameObject.tag == "Puddle" || hit.gameObject.tag == "Water Drop") {
                        isSubmerged = true;
                        return;
                    }
                }
            }
        }
    }

    public void ShowAfflictionFaceObject(int faceIndex, bool show) {
        // An out-of-range index or an empty slot is logged instead of thrown.
        if (afflictionFaces != null && faceIndex < afflictionFaces.Length && afflictionFaces[faceIndex] != null) {
            afflictionFaces[faceIndex].SetActive(show);
        } else {
            Debug.LogError("GameObject afflictionFaces[" + faceIndex + "] was null when running DrownBehavior.ShowAfflictionFaceObject()");
        }
    }

    /// <summary>
    /// The shared step of the affliction methods: it shows face faceIndex, marks the mouth as
    /// afflicted, and calls the named mouth method after delay seconds through Invoke.
    /// </summary>
    void Afflict(int faceIndex, string mouthEffect, float delay) {
        ShowAfflictionFaceObject(faceIndex, true);
        if (mouthScript != null) {
            mouthScript.afflicted = true;
            mouthScript.Invoke(mouthEffect, delay);
        } else {
            Debug.LogError("MouthBehavior mouthScript was null when running DrownBehavior.Afflict()");
        }
    }

    public void SeaSick(bool instant) {
        // The flag check turns repeat calls into no-ops, so each effect is scheduled at most once
        // until it is cured.
        if (!seaSick) {
            seaSick = true;
            if (seaSickOverlay != null) seaSickOverlay.enabled = true;
            // When instant is true the delay is 0 and afflictionTimer is not read; otherwise
            // mouthScript must be assigned.
            Afflict(0, "Puke", instant ? 0f : mouthScript.afflictionTimer);
        }
    }

    /// <summary>
    /// Blood sickness starts at once, with no delay.
    /// </summary>
    public void BloodSickness() {
        if (!bloodSick) {
            bloodSick = true;
            Afflict(4, "BloodSick", 0f);
        }
    }

    public void AncientSick(bool instant = false) {
        if (!ancientSick) {
            ancientSick = true;
            Afflict(7, "AncientSick", instant ? 0f : mouthScript.afflictionTimer);
        }
    }

    public void Madness() {
        if (!madness) {
            madness = true;
            Afflict(9, "Madness", mouthScript.afflictionTimer);
        }
    }

    public void TimeSick() {
        if (!timeSick) {
            timeSick = true;
            Afflict(10, "TimeSick", mouthScript.afflictionTimer);
        }
    }

    public void CureAllAfflictions(bool cureBarnacles) {
        if (mouthScript != null) {
            mouthScript.CancelInvoke("Puke");
            mouthScript.CancelInvoke("AncientSick");
            mouthScript.CancelInvoke("Madness");
            mouthScript.CancelInvoke("TimeSick");
        }
        seaSick = false;
        hypothermia = false;
        cursed = false;
        bloodSick = false;
        oilSick = false;
        jellySick = false;
        ancientSick = false;
        heatSick = false;
        madness = false;
        timeSick = false;
        if (seaSickOverlay != null) seaSickOverlay.enabled = false;
        if (hypothermiaOverlay != null) hypothermiaOverlay.enabled = false;
        if (curseOverlay != null) curseOverlay.enabled = false;
        // Barnacle infection and its pending BarnacleSpawn call survive a cure unless
        // cureBarnacles is true.
        if (cureBarnacles) {
            if (mouthScript != null) {
                mouthScript.CancelInvoke("BarnacleSpawn");
            }
            barnacleInfected = false;
            if (barnacleOverlay != null) barnacleOverlay.enabled = false;
        }
        // Speed penalties are cleared together with the afflictions.
        if (moveScript != null) {
            moveScript.RemoveAllNegativeSpeedEffects();
        }
    }
}
