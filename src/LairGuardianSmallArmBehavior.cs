/*
 * Drives the boss's auxiliary arm. Animation events on this arm ask the boss, on the server only,
 * to send the RPCs that set its animator to shoot, swing or spawn drones. While the animator's
 * Shooting bool is true, LateUpdate turns the shoulder toward the boss's target. While animation
 * events have enabled sword damage, FixedUpdate checks the sword's box area each physics step and
 * hits each player or NPC once per enabled window. The arm takes damage with a 0.4-second
 * cooldown. The local player's hits go straight to health on the server, or through a command
 * otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class LairGuardianSmallArmBehavior : MonoBehaviour, IDamageable {
    public LairGuardianBossBehavior bossBehavior;
    [Header("Rig these up")]
    public Animator myAnimator;
    public Transform armPointingP1;
    public Transform armPointingP2;
    public AudioSource chargeSound;
    public AudioSource blastSound;
    public ParticleSystem chargePart;
    public Transform swordUpperLeft;
    public Transform swordLowerRight;
    public LayerMask playerLayer;
    public Transform droneSpawnPoint;

    [Header("Adjustable settings")]
    [Range(0, 360)]public float shoulderRotationSpeed = 90;
    [Range(-360, 360)]public float angleOffset = -100;

    [Header("Watch for debugging")]
    public int health = 50;
    public bool dead;

    [SerializeField]bool canHit = true;
    [SerializeField]bool swordDealDamage;
    /// <summary>
    /// Targets already struck during the current sword window; cleared whenever sword damage is
    /// off.
    /// </summary>
    HashSet<GameObject> playersHit = new HashSet<GameObject>();

    private void FixedUpdate() {
        if (swordDealDamage) {
            // The box spans the two sword corner transforms and only finds colliders on
            // playerLayer.
            Collider2D[] overlapColliders = Physics2D.OverlapAreaAll(swordUpperLeft.position, swordLowerRight.transform.position, playerLayer);
            if (overlapColliders != null && overlapColliders.Length > 0) {
                foreach (Collider2D collider in overlapColliders) {
                    GameObject colGO = collider.gameObject;
                    if (!playersHit.Contains(colGO)) {
                        PlayerNetworking playerHit = colGO.GetComponent<PlayerNetworking>();
                        NPC_Module_Health npcHit = colGO.GetComponent<NPC_Module_Health>();

                        if (playerHit != null) {
                            // Same convention as the boss's leg: the local-player flag for
                            // players, the server flag for NPCs.
                            collider.gameObject.GetComponent<IDamageable>().ApplyDamage(bossBehavior.swordDamage, playerHit.isLocalPlayer, collider.transform.position, gameObject);
                        } else if (npcHit != null) {
                            collider.gameObject.GetComponent<IDamageable>().ApplyDamage(bossBehavior.swordDamage, npcHit.isServer, collider.transform.position, gameObject);
                        }

                        // Added even when the object had neither component, so it is not checked
                        // again this window.
                        playersHit.Add(colGO);
                    }
                }
            }
        } else {
            // A fresh set every physics step while disabled means the next swing can hit everyone
            // again.
            playersHit = new HashSet<GameObject>();
        }
    }

    public void ApplyDamage(int damage, bool isMyPlayer, Vector3 location, GameObject damageSource, bool overrideCanHit = false) {
        // overrideCanHit lets a hit through during the cooldown.
        if (canHit || overrideCanHit) {
            // Only hits credited to the local player change health; other hits still start the
            // cooldown and call CreateGore.
            if (isMyPlayer) {
                PlayerStats.IncreaseDamage(NetworkManagerBehavior.myPlayerNetworking.gameObject, damage);
                if (NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer) {
                    // The server applies damage directly; a client asks the server through a
                    // command.
                    health -= damage;
                } else {
                    NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestApplyDamageInteriorEnemyDamageController(gameObject, damage);
                }
            }

            canHit = false;
            Invoke("ResetCanHit", 0.4f);

            CreateGore(damage, location);
        }
    }

    void CreateGore(int damage, Vector3 location) {
    }

    void ResetCanHit() {
        canHit = true;
    }

    public void StartShooting() {
        if (bossBehavior.isServer) {
            // The auxiliary-arm animator is selected by passing the enum value's hash code.
            bossBehavior.CallRpcSetAnimBool("Shooting", true, LairGuardianBossBehavior.AnimatorType.AUX_ARM.GetHashCode());
        }
    }

    public void StartSwinging() {
        if (bossBehavior.isServer) {
            bossBehavior.CallRpcSetAnimTrigger("Swing", LairGuardianBossBehavior.AnimatorType.AUX_ARM.GetHashCode());
        }
    }

    public void StopShooting() {
        if (bossBehavior.isServer) {
            bossBehavior.CallRpcSetAnimBool("Shooting", false, LairGuardianBossBehavior.AnimatorType.AUX_ARM.GetHashCode());
        }
    }

    private void LateUpdate() {
        if (myAnimator.GetBool("Shooting")) {
            AimShoulderTowardTarget();
        }
    }

    void AimShoulderTowardTarget() {
        if (myAnimator.GetBool("Shooting") && bossBehavior.playerBeingTargeted != null) {
            Vector3 laserPointVector = armPointingP2.position - armPointingP1.position;
            Vector3 armToPlayerVector = bossBehavior.playerBeingTargeted.transform.position - armPointingP1.position;

            // Signed angle about z from the arm direction to the target, plus the offset, divided
            // by the speed setting. Example: 190 plus -100 gives 90, and 90 / 90 turns the
            // shoulder 1 degree this frame.
            float angleDiffThisFrame = Vector3.SignedAngle(laserPointVector, armToPlayerVector, new Vector3(0, 0, 1)) + angleOffset;
            transform.Rotate(new Vector3(0, 0, angleDiffThisFrame / shoulderRotationSpeed));
        }
    }

    public bool CanShoot() {
        // Shooting is refused while dead or while the Shooting bool is already set.
        return !dead && !myAnimator.GetBool("Shooting");
    }

    public bool CanSwingSword() {
        return !dead;
    }

    public void LaserChargeUp() {
        chargeSound.Play();
        chargePart.Play();
    }

    public void Blast() {
        blastSound.Play();
    }

    public void EnableSwordDamage() {
        swordDealDamage = true;
    }

    public void DisableSwordDamage() {
        swordDealDamage = false;
    }

    public void AnimationStartedSend() {
        if (bossBehavior.isServer) {
            bossBehavior.AuxArmAnimationStarted();
        }
    }

    public void AnimationEventSpawnDrone() {
        if (bossBehavior.isServer) {
            // Drones are launched along the arm's P1-to-P2 direction, normalized to unit length.
            Vector3 vectorToSpawnAlong = armPointingP2.position - armPointingP1.position;
            vectorToSpawnAlong.Normalize();

            bossBehavior.SpawnDrone(vectorToSpawnAlong, droneSpawnPoint.position);
        }
    }

    public bool CanSpawnDrone() {
        // Needs fewer live drones than the boss's maximum and an arm that could shoot.
        if (bossBehavior.spawnedDrones.Count < bossBehavior.maxLiveDrones && CanShoot()) {
            return true;
        }
        else {
            return false;
        }
    }

    public void StartSpawningDrone() {
        if (bossBehavior.isServer) {
            // Setting Shooting as well makes CanShoot and CanSpawnDrone false until StopShooting
            // clears it.
            bossBehavior.CallRpcSetAnimTrigger("SpawningDrone", LairGuardianBossBehavior.AnimatorType.AUX_ARM.GetHashCode());
            bossBehavior.CallRpcSetAnimBool("Shooting", true, LairGuardianBossBehavior.AnimatorType.AUX_ARM.GetHashCode());
        }
    }
}
