/*
 * Represents one hittable piece of the Lair Guardian boss that passes all damage to the boss. On
 * every LateUpdate while the boss is networked, it copies that piece's health from the boss. A
 * dead non-body piece hides its renderer, collider and children, and on the server it spawns a
 * matching ragdoll once. Hits play a ding when the boss accepts the source, and the damage goes to
 * the boss's ApplyDamageSpecial tagged with this bodyPart.
 */
using UnityEngine;

public partial class LairGuardianDamageablePart : MonoBehaviour, IDamageable {
    public LairGuardianBossBehavior bossBehavior;
    public LairGuardianBossBehavior.BodyPart bodyPart;
    public bool spawnedRagdoll;
    public bool disableChildrenOnDead;

    private SpriteRenderer myRenderer;
    private Collider2D myCollider;
    public AudioSource dingSound;
    public GameObject ragdollGun;
    public GameObject ragdollSpawner;
    public GameObject ragdollSword;
    public GameObject ragdollGrabber;
    public GameObject ragdollHead;

    /// <summary>
    /// Starting value only, overwritten each LateUpdate from the boss once it is client or server.
    /// </summary>
    int myHealth = 300;

	// Use this for initialization
	void Start () {
        myRenderer = GetComponent<SpriteRenderer>();
        myCollider = GetComponent<Collider2D>();
    }

    private void LateUpdate() {
        if (bossBehavior != null) {
            if (bossBehavior.isClient || bossBehavior.isServer) {

                switch (bodyPart) {
                    case LairGuardianBossBehavior.BodyPart.AUX_ARM:
                        myHealth = bossBehavior.auxiliaryArmHealth;
                        break;
                    case LairGuardianBossBehavior.BodyPart.GRAB_ARM:
                        myHealth = bossBehavior.grabArmHealth;
                        break;
                    case LairGuardianBossBehavior.BodyPart.HEAD:
                        myHealth = bossBehavior.headHealth;
                        break;
                    // BODY, and any part without its own case, mirrors the boss's total health.
                    default:
                        myHealth = bossBehavior.totalHealth;
                        break;
                }

                // The body is never hidden this way, even when total health reaches zero.
                if (disableChildrenOnDead && 
                    bodyPart != LairGuardianBossBehavior.BodyPart.BODY &&
                    myHealth <= 0) {
                    // Renderer and collider are switched off together, and only when a renderer
                    // was found in Start.
                    if (myRenderer != null) {
                        myRenderer.enabled = false;
                        myCollider.enabled = false;
                    }

                    for (int i = 0, n = transform.childCount; i < n; i++) {
                        transform.GetChild(i).gameObject.SetActive(false);
                    }

                    // The spawnedRagdoll flag stops repeat spawns on later frames. Only the server
                    // spawns; clients just hide the part.
                    if (!spawnedRagdoll && bossBehavior.isServer) {
                        RequestSpawnMyRagdoll();
                    }
                }
            }
        }
    }

    public void RequestSpawnMyRagdoll() {
        // The flag is set before choosing a prefab, so a part with no matching ragdoll will not
        // try again.
        spawnedRagdoll = true;
        GameObject ragdollGO = null;

        switch (bodyPart) {
            case LairGuardianBossBehavior.BodyPart.AUX_ARM:
                // The auxiliary arm's ragdoll depends on which off-hand the boss has: gun, spawner
                // or sword.
                switch (bossBehavior.offHandT) {
                    case LairGuardianBossBehavior.OffHandType.GUN:
                        ragdollGO = ragdollGun;
                        break;
                    case LairGuardianBossBehavior.OffHandType.SPAWNER:
                        ragdollGO = ragdollSpawner;
                        break;
                    case LairGuardianBossBehavior.OffHandType.SWORD:
                        ragdollGO = ragdollSword;
                        break;
                }
                break;
            case LairGuardianBossBehavior.BodyPart.GRAB_ARM:
                ragdollGO = ragdollGrabber;
                break;
            case LairGuardianBossBehavior.BodyPart.HEAD:
                ragdollGO = ragdollHead;
                break;
        }

        // BODY, or an off-hand type without a case, leaves this null and nothing is spawned.
        if (ragdollGO != null) {
            bossBehavior.SpawnRagdoll(ragdollGO, transform.position);
        }
    }

    public void ApplyDamage(int damage, bool isMyPlayer, Vector3 location, GameObject damageSource, bool overrideCanHit = false) {
        // The ding plays only when the boss accepts the source and the sound is not already
        // playing, so rapid hits do not restart it. Volume is reset to 0.7 each time.
        if (bossBehavior.ValidDamageSource(damageSource) && dingSound != null && !dingSound.isPlaying) {
            dingSound.volume = 0.7f;
            dingSound.Play();
        }

        // Damage is forwarded whether or not the ding played; the boss decides what the hit does
        // to this part.
        bossBehavior.ApplyDamageSpecial(damage, isMyPlayer, location, damageSource, bodyPart, overrideCanHit);
    }
}
