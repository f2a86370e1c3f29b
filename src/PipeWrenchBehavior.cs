/*
 * Swing weapon that both repairs and fights. FixedUpdate collects colliders in the upperLeft to
 * lowerRight box, and while swinging ItemUpdate acts on each active collider whose tag is in the
 * interactable set. Break and Dent objects take charge-scaled damage plus the repair booster and
 * play a re-pitched fix sound. Interactable walls take charge-scaled damage with no booster.
 * Interior enemies not attached to the wielder take combatDamage scaled by charge plus the damage
 * booster.
 */
using System.Collections.Generic;
using UnityEngine;

public class PipeWrenchBehavior : WeaponParent 
{
	public int                  damage = 1;
	public int                  combatDamage;
	
	public AudioSource          fixSound;
	public AudioSource          damageSound;

	// private
	private Collider2D[]        collisions = new Collider2D[0];
	
	protected override HashSet<string> SetInteractableObjects()
	{
		HashSet<string> retSet = new HashSet<string>();
		retSet.Add("InteriorEnemy");
		retSet.Add("InteractableWall");		// can only attack walls from the inside of the sub
		retSet.Add("InteractableGround"); 	// can attack the floor

		retSet.Add("Break");
		retSet.Add("Dent");

		return retSet;
	}
	
    protected override void ItemUpdate()
    {
        // find the colliders when we're swinging the pipe wrench
        if (IsSwinging())
        {
            foreach (Collider2D currColl in collisions)
            {
                if (currColl != null && currColl.gameObject.activeSelf && currColl.gameObject.activeSelf && cbs.Contains(currColl.gameObject.tag))
                {
                    // The Break, Dent and InteractableWall branches call GetComponent without a
                    // null check, so those objects are expected to carry an IDamageable
                    // themselves.
                    if (currColl.gameObject.tag == "Break")
                    {
                        currColl.gameObject.GetComponent<IDamageable>().ApplyDamage((int)(GetChargeMultiplier() * damage) + GlobalStats.repairBooster, isMyPlayer, upperLeft.transform.position, gameObject);
                    }

                    if (currColl.gameObject.tag == "Dent")
                    {
                        currColl.gameObject.GetComponent<IDamageable>().ApplyDamage((int)(GetChargeMultiplier() * damage) + GlobalStats.repairBooster, isMyPlayer, upperLeft.transform.position, gameObject);
                    }

                    if (currColl.gameObject.tag == "InteractableWall")
                    {
                        // Unlike Break and Dent, no booster is added: charge multiplier 2 with
                        // damage 1 deals exactly 2.
                        currColl.gameObject.GetComponent<IDamageable>().ApplyDamage((int)(GetChargeMultiplier() * damage), isMyPlayer, upperLeft.transform.position, gameObject);
                    }

                    if (currColl.gameObject.tag == "InteriorEnemy" && !IsAttachedToSelf(currColl.gameObject))
                    {
						IDamageable iDamageable = currColl.gameObject.GetComponent<IDamageable>();
						// The enemy's IDamageable may live on its root object, so that is tried
						// next.
						if(iDamageable == null)
						{
							iDamageable = currColl.transform.root.GetComponent<IDamageable>();
						}

						if(iDamageable != null)
						{
							iDamageable.ApplyDamage((int)(GetChargeMultiplier() * combatDamage) + GlobalStats.damageBooster, isMyPlayer, upperLeft.transform.position, gameObject); // apply damage with bonus from charge
							damageSound.Play();
						}
                    }

                    if(currColl.gameObject.tag == "Break" || currColl.gameObject.tag == "Dent")
                    {
                        // The float Random.Range swaps reversed bounds, so the pitch lands between
                        // 0.8 and 1.2. It changes every frame of contact, but a new play starts
                        // only after the previous one has finished.
                        fixSound.pitch = Random.Range(1.2f, 0.8f);
                        if (!fixSound.isPlaying)
                        {
                            fixSound.Play();
                        }
                    }
                }
            }
        }
    }

	public void FixedUpdate()
	{
		collisions = Physics2D.OverlapAreaAll(upperLeft.transform.position, lowerRight.transform.position);
	}

	public override ArmInteraction GetArmInteraction()
	{
		return ArmInteraction.swing;
	}
}
