/*
 * A melee weapon that damages whatever it overlaps while it is swinging. FixedUpdate refreshes the
 * collider list from the rectangle between the upperLeft and lowerRight markers. ItemUpdate walks
 * that list and damages objects whose tag is in cbs, spawning a throttled area effect and a slice
 * sound as it goes.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwingWeaponBehavior : WeaponParent
{
    public GameObject AOEObject;
    public AudioSource sliceSound;
    /// <summary>
    /// Set while an AOE instance is live and cleared by ResetAOE 0.65 s later, so at most one AOE
    /// spawns in that window however many hits land.
    /// </summary>
    private bool spawnedAOE;
    public int damage = 1;

    /// <summary>
    /// Starts empty so ItemUpdate can iterate before the first FixedUpdate has run.
    /// </summary>
    private Collider2D[] collisions = new Collider2D[0];

    protected override HashSet<string> SetInteractableObjects() {
        HashSet<string> interactables = new HashSet<string>();
        interactables.Add("InteriorEnemy");
        interactables.Add("InteractableWall");
        interactables.Add("InteractableGround");
        return interactables;
    }

    protected override void ItemUpdate()
    {
        if (IsSwinging()) {
            foreach(Collider2D c in collisions) {
                if (c != null 
                    && c.gameObject.activeSelf 
                    && c.gameObject.activeSelf 
                    && cbs.Contains(c.gameObject.tag) 
                    && ! IsAttachedToSelf(c.gameObject)) {

                    IDamageable potentialDamageable = c.gameObject.GetComponent<IDamageable>();
                    // If the hit enemy object has no IDamageable itself, the root of its hierarchy
                    // is tried instead.
                    if (potentialDamageable == null && c.gameObject.tag == "InteriorEnemy")
                    {
                        potentialDamageable = c.transform.root.GetComponent<IDamageable>();
                    }
                    if (potentialDamageable != null)
                    { 
                        // Scaling is truncated before the booster is added: charge 1.5 with damage
                        // 1 gives (int)1.5 = 1, then GlobalStats.damageBooster is added.
                        potentialDamageable.ApplyDamage((int)(GetChargeMultiplier() * damage) + GlobalStats.damageBooster, isMyPlayer, upperLeft.transform.position, gameObject, false);
                        CreateAOE();

                        // The sound only restarts when idle, so several hits in one pass give one
                        // sound, with its pitch drawn from 0.8 to 1.1.
                        if (!sliceSound.isPlaying)
                        {
                            sliceSound.pitch = UnityEngine.Random.Range(0.8f, 1.1f);
                            sliceSound.Play();
                        }
                    }
                }
            }
        }
    }

    protected void CreateAOE() {
        if(AOEObject != null && !spawnedAOE) {
            spawnedAOE = true;
            Instantiate(AOEObject, transform.position, Quaternion.identity);
            Invoke("ResetAOE", 0.65f);
        }
    }

    void ResetAOE() {
        spawnedAOE = false;
    }

    public void FixedUpdate() {
        collisions = Physics2D.OverlapAreaAll(upperLeft.transform.position, lowerRight.transform.position);
    }

    public override ArmInteraction GetArmInteraction()
    {
        return ArmInteraction.swing;
    }
}
