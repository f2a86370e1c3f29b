/*
 * A swung ring that, while a swing is in progress, acts on the colliders found between upperLeft
 * and lowerRight in the latest physics step. When the local player's ring hits another player, it
 * sends a marriage proposal, limited by a per-target cooldown and a single pending flag. Any other
 * hit in the interactable tags takes charged damage. PlayMarriageAnimation plays the particle and
 * sound effects.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public partial class WeddingRingBehavior : WeaponParent 
{
    public int damage = 1;
    public AudioSource weddingSound;
    public float timeBetweenProposals = 20;
    public bool waitingOnPlayerResponse = false;
    public ParticleSystem myParticleSystem;

    /// <summary>
    /// FixedUpdate refreshes this and ItemUpdate reads it, so a swing sees the overlap from the
    /// most recent physics step. It stays empty until the first FixedUpdate.
    /// </summary>
    private Collider2D[] collisions = new Collider2D[0];
    private HealthController myPlayerHealthController;
    /// <summary>
    /// Time of the last proposal sent to each target player.
    /// </summary>
    private Dictionary<GameObject, DateTime> marriageProposals = new Dictionary<GameObject, DateTime>();

    protected override HashSet<string> SetInteractableObjects()
    {
        HashSet<string> result = new HashSet<string>();
        result.Add("InteriorEnemy");
        result.Add("InteractableWall");
        result.Add("InteractableGround");
        result.Add("Player");
        return result;
    }

    protected override void ItemUpdate()
    {
        if (IsSwinging())
        {
            foreach (Collider2D col in collisions)
            {
                if (col == null || !col.gameObject.activeSelf || !col.gameObject.activeSelf || !cbs.Contains(col.gameObject.tag) || IsAttachedToSelf(col.gameObject) || col.gameObject == myPlayer)
                    continue;


                //If we bonk into a player, we will send out a marriage proposal
                if(col.gameObject.tag == "Player")
                {
					// Only the owning client proposes, and only to players whose names lack NPC,
					// while its own player is unmarried and no proposal is pending.
					if(!waitingOnPlayerResponse && !col.gameObject.name.Contains("NPC") && isMyPlayer && myPlayerHealthController != null && !myPlayerHealthController.married)
					{
						// A target can be asked again only after timeBetweenProposals seconds.
						// With the default 20, a second hit 15 seconds later sends nothing.
						if(!marriageProposals.ContainsKey(col.gameObject) || (DateTime.Now - marriageProposals[col.gameObject]).TotalSeconds > timeBetweenProposals)
						{
							waitingOnPlayerResponse = true;
							// The pending flag clears itself after the same interval, whether or
							// not an answer came.
							Invoke("ResetWaitingOnResponse", timeBetweenProposals);
							NetworkManagerBehavior.myPlayerNetworking.CallCmdProposePlayer(myPlayer, col.gameObject);
							if (!marriageProposals.ContainsKey(col.gameObject))
							{
								marriageProposals.Add(col.gameObject, DateTime.Now);
							}
							marriageProposals[col.gameObject] = DateTime.Now;
						}
					}
                }
                else
                {
                    IDamageable damageable = col.gameObject.GetComponent<IDamageable>();
                    // When an enemy's collider sits on a child object, the enemy is damaged
                    // through the IDamageable on its root.
                    if (damageable == null && col.gameObject.tag == "InteriorEnemy")
                    {
                        damageable = col.transform.root.GetComponent<IDamageable>();
                    }
                    if (damageable != null)
                    {
                        // Damage is the charge multiplier times damage, truncated to int, plus the
                        // global booster. For example, a multiplier of 2.5 with damage 1 gives 2
                        // plus the booster.
                        damageable.ApplyDamage((int)(GetChargeMultiplier() * damage) + GlobalStats.damageBooster, isMyPlayer, upperLeft.transform.position, gameObject, false);
                    }
                }    
            }
        }
        // Looked up after the swing check, so on the first frame the proposal test finds no
        // controller and sends nothing.
        if(myPlayerHealthController == null)
        {
            myPlayerHealthController = myPlayer.GetComponent<HealthController>();
        }
    }

	private void ResetWaitingOnResponse()
	{
		waitingOnPlayerResponse = false;
	}

    public void FixedUpdate()
    {
        collisions = Physics2D.OverlapAreaAll(upperLeft.transform.position, lowerRight.transform.position);
    }

    public override ArmInteraction GetArmInteraction()
    {
        return ArmInteraction.swing;
    }

	public void PlayMarriageAnimation()
	{
		if(myParticleSystem != null)
		{
			myParticleSystem.Play();
		}
		if(weddingSound != null && !weddingSound.isPlaying)
		{
			weddingSound.Play();
		}
	}
}
