/*
 * A swinging tool that damages, repairs and heals. FixedUpdate stores every collider overlapping
 * the box between upperLeft and lowerRight, and while swinging, ItemUpdate walks that array and
 * acts on each object by tag. Break and Dent objects receive the repair amount. Any other
 * non-player object receives damage, and other players or NPC players are healed or hurt by a
 * random roll, limited by a 0.7 second cooldown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class PliersBehavior : WeaponParent
{
    public AudioSource healSound1;
    public AudioSource healSound2;
    public AudioSource healSound3;
    public AudioSource damageSound;

    public ArmInteraction armAction = ArmInteraction.swing;
    public int damage = 1;
    public int healing = 1;
    public int repair = 1;
    bool canHeal = true;
    /// <summary>
    /// Percentage from 0 to 100: a roll below it heals the target, and a roll above it hurts the
    /// target by twice the healing amount.
    /// </summary>
    public float healChance = 70.0f;

    Collider2D[] collisions = new Collider2D[0];

    /// <summary>
    /// Tags this tool reacts to; ItemUpdate skips any object whose tag is not in cbs.
    /// </summary>
    override protected HashSet<string> SetInteractableObjects()
    {
        HashSet<string> mySet = new HashSet<string>();
        mySet.Add("InteriorEnemy");
        mySet.Add("InteractableWall");
        mySet.Add("InteractableGround");
        mySet.Add("Player");
        mySet.Add("NPCPlayer");
        mySet.Add("Break");
        mySet.Add("Dent");

        return mySet;
    }

    override protected void ItemUpdate()
    {
        //handle weapon hitbox
        if (IsSwinging())
        {
            for (int i = 0; i < collisions.Length; i++)
            {
                if (collisions[i] != null && collisions[i].gameObject.activeSelf && cbs.Contains(collisions[i].gameObject.tag))
                {

                    #region Calamity Mode
                    if (collisions[i].gameObject.tag == "Break")
                    {
                        // Repair is the charge multiplier times repair, truncated, plus
                        // repairBooster: with a multiplier of 1.5 and repair 1 the call gets 1
                        // plus the booster. Because these tags are not player tags, the same
                        // objects also pass the damage check below.
                        collisions[i].gameObject.GetComponent<IDamageable>().ApplyDamage((int)(GetChargeMultiplier() * repair) + GlobalStats.repairBooster, isMyPlayer, upperLeft.transform.position, this.gameObject, false);
                    }

                    if (collisions[i].gameObject.tag == "Dent")
                    {
                        collisions[i].gameObject.GetComponent<IDamageable>().ApplyDamage((int)(GetChargeMultiplier() * repair) + GlobalStats.repairBooster, isMyPlayer, upperLeft.transform.position, this.gameObject, false);
                    }
                    #endregion

                    if (collisions[i].gameObject.tag != "Player" && collisions[i].gameObject.tag != "NPCPlayer" &&
                        !IsAttachedToSelf(collisions[i].gameObject))
                    {
                        IDamageable myIDamageable = collisions[i].gameObject.GetComponent<IDamageable>();
                        // Enemy colliders can lack the IDamageable component, so the root object's
                        // component is used instead.
                        if (myIDamageable == null && collisions[i].gameObject.tag == "InteriorEnemy")
                        {
                            myIDamageable = collisions[i].transform.root.GetComponent<IDamageable>();
                        }

                        if (myIDamageable != null)
                        {
                            myIDamageable.ApplyDamage((int)(GetChargeMultiplier() * damage) + GlobalStats.damageBooster, isMyPlayer, upperLeft.transform.position, this.gameObject, false);

                            if (!damageSound.isPlaying)
                            {
                                damageSound.Play();
                            }
                        }
                    }
                    else if (collisions[i].gameObject != myPlayer || collisions[i].gameObject.tag == "NPCPlayer")
                    {
                        //make sure player doesn't heal themselves
                        if (canHeal && collisions[i].gameObject.GetComponent<NetworkIdentity>() != null)
                        {
                            var myNetID = collisions[i].gameObject.GetComponent<NetworkIdentity>().netId;
                            // The roll and the network request happen only when isMyPlayer is
                            // true.
                            if (isMyPlayer)
                            {
                                // Example with healChance 70: a roll of 42.3 heals by charge times
                                // healing, sent as a negative amount, and a roll of 85 deals twice
                                // that as damage. A roll of exactly 70 does neither, but the
                                // cooldown below still starts.
                                float tempHealChance = Random.Range(0, 100f);

                                if (tempHealChance < healChance)
                                {
                                    NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestApplyDamagePlayer(collisions[i].gameObject, (int)(GetChargeMultiplier() * -1 * healing), false, false);
                                }

                                if (tempHealChance > healChance)
                                {
                                    NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestApplyDamagePlayer(collisions[i].gameObject, (int)(GetChargeMultiplier() * healing * 2), false, false);
                                }

                                // The flag is shared by every overlapping player, so at most one
                                // roll is made per 0.7 seconds until ResetCanHeal runs.
                                canHeal = false;
                                Invoke("ResetCanHeal", 0.7f);
                                //PLAY HEAL SOUND
                                if (!healSound1.isPlaying)
                                {
                                    healSound1.Play();
                                }
                            }
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Refreshed on each physics step; ItemUpdate reads the array from the latest step.
    /// </summary>
    public void FixedUpdate()
    {
        //get overlayed objects
        collisions = Physics2D.OverlapAreaAll(upperLeft.transform.position, lowerRight.transform.position);
    }

    public override ArmInteraction GetArmInteraction()
    {
        return armAction;
    }

    void ResetCanHeal()
    {
        canHeal = true;
    }
}
