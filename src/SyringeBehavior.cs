/*
 * A weapon that acts on whatever lies in the box between upperLeft and lowerRight while it swings.
 * FixedUpdate refreshes the cached collider list, and ItemUpdate walks that list. Targets whose
 * tag is in cbs and that have an IDamageable take charge-scaled damage. Player and NPCPlayer hits
 * go through the local player's networking as either a heal or a doubled hit. A single canHeal
 * flag rate-limits those player hits.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class SyringeBehavior : WeaponParent
{
    public AudioSource healSound1;
    public AudioSource healSound2;
    public AudioSource healSound3;
    public AudioSource damageSound;

    public ArmInteraction armAction = ArmInteraction.swing;

    public int damage = 1;
    public int healing = 1;
    bool canHeal = true;

    /// <summary>
    /// healChance is a percentage compared against a roll from 0 to 100.
    /// </summary>
    public float healChance = 70;

    /// <summary>
    /// Starts empty, so ItemUpdate has nothing to iterate until the first FixedUpdate fills it.
    /// </summary>
    Collider2D[] collisions = new Collider2D[0];

 

    protected override HashSet<string> SetInteractableObjects()
    {
        HashSet<string> myInteractableObjects = new HashSet<string>();
        myInteractableObjects.Add("InteriorEnemy");
        myInteractableObjects.Add("InteractableWall");
        myInteractableObjects.Add("InteractableGround");
        myInteractableObjects.Add("Player");
        myInteractableObjects.Add("NPCPlayer");

        return myInteractableObjects;
    }

    protected override void ItemUpdate()
    {
        if (IsSwinging())
        {
            foreach (Collider2D iCollider in collisions)
            {
                if (iCollider != null && iCollider.gameObject.activeSelf)
                {
                    if (cbs.Contains(iCollider.gameObject.tag))
                    {
                        GameObject iCollision = iCollider.gameObject;
                        // Any tag other than Player or NPCPlayer, on an object for which
                        // IsAttachedToSelf is false, is handled as a damage target.
                        if (iCollision.tag != "Player" && iCollision.tag != "NPCPlayer" && !IsAttachedToSelf(iCollision))
                        {
                            IDamageable IDam = iCollision.GetComponent<IDamageable>();
                            if (IDam == null && iCollision.tag == "InteriorEnemy")
                            {
                                //the script might be attached to a child sprite gameobject that is not the root object
                                IDam = iCollision.transform.root.GetComponent<IDamageable>();
                            }

                            if (IDam != null)
                            {
                                // Damage is the charge multiplier times damage, truncated, plus
                                // the global booster. For example, a multiplier of 1.5, damage 1
                                // and booster 2 give 1 + 2 = 3.
                                int rndMultiplier = (int)(GetChargeMultiplier() * damage) + GlobalStats.damageBooster;
                                IDam.ApplyDamage(rndMultiplier, isMyPlayer, upperLeft.transform.position, this.gameObject, false);
                                if (!damageSound.isPlaying) {
                                    damageSound.Play();
                                }
                            }
                        }
                        else
                        {
                            // If this is a player, we should NOT harm it!!! We should HEAL it!!!
                            // Unless it is that later category of NPCPlayer. Then we can injure them.

                            if (iCollision != myPlayer || iCollision.tag == "NPCPlayer")
                            {
                                // canHeal is a single flag, so after one player is hit no other
                                // player in the same or later frames is affected until
                                // ResetCanHeal runs. Targets without a NetworkIdentity are
                                // skipped.
                                if (canHeal && iCollision.GetComponent<NetworkIdentity>() != null)
                                {
                                    NetworkInstanceId playerNetID = iCollision.GetComponent<NetworkIdentity>().netId;

                                    // Only the local player's copy of the weapon sends the
                                    // request. Other clients' copies do nothing here.
                                    if (isMyPlayer)
                                    {
                                        // A roll below healChance heals by the truncated
                                        // multiplier times healing, sent as negative damage. A
                                        // roll above it deals twice that as damage. With
                                        // healChance 70 and multiplier 1, a roll of 40 heals 1 and
                                        // a roll of 85 deals 2. A roll exactly equal to healChance
                                        // does neither, but the cooldown and sound still run.
                                        float iRand = Random.Range(0f, 100f);
                                        if (iRand < healChance)
                                        {
                                            NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestApplyDamagePlayer(iCollision, (int)(GetChargeMultiplier() * -1 * healing), false, false);
                                        }

                                        if (iRand > healChance)
                                        {
                                            NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestApplyDamagePlayer(iCollision, (int)(GetChargeMultiplier() * healing*2), false, false);
                                        
                                        }

                                        canHeal = false;
                                        // ResetCanHeal is invoked by name 0.7 seconds later to
                                        // allow player hits again.
                                        Invoke("ResetCanHeal", 0.7f);

                                        if (!healSound1.isPlaying) {
                                            healSound1.Play();
                                        }
                                    }

                                }
                                
                            }
    
                        }
                    }
                }
            }
        }
    }



    public void FixedUpdate()
    {
        // ItemUpdate reads whatever the most recent physics step found, so the hit box can trail
        // the weapon by one physics step.
        collisions = Physics2D.OverlapAreaAll(upperLeft.transform.position, lowerRight.transform.position);
    }


    public override ArmInteraction GetArmInteraction()
    {
        return armAction;
    }

    void ResetCanHeal ()
    {
        canHeal = true;
    }
}
