/*
 * Melee swing weapon. FixedUpdate stores every collider overlapping the box between upperLeft and
 * lowerRight. While swinging, ItemUpdate damages each active collider whose tag is in the
 * interactable set and that isn't attached to the wielder. Hits on interior enemies by the owning
 * player may, per a roll from a FRandom_Boolean configured from meatChance, ask the server to
 * create a gem.
 */
using System.Collections.Generic;
using UnityEngine;

public class PickAxeBehavior : WeaponParent 
{
	public int                  damage = 1;

	public int 					meatChance;
    public AudioSource          sliceSound;

    private FRandom_Boolean     myRand;
    private Collider2D[]        collisions = new Collider2D[0];

	protected override HashSet<string> SetInteractableObjects()
	{
		HashSet<string> retSet = new HashSet<string>();
		retSet.Add("InteriorEnemy");
		retSet.Add("InteractableWall");	// can only attack walls from the inside of the sub
		retSet.Add("InteractableGround"); 		// can attack the floor
		
		return retSet;
	}

    protected override void WeaponAwake()
    {
		float meatPercent = meatChance / 100f;
		// With meatChance 10 the arguments evaluate to 0.1, 21, 95, 0.95, 0.2 and 50; how they
		// shape the rolls is up to FRandom_Boolean.
		myRand = new FRandom_Boolean(meatPercent, (meatChance * 2) + 1, (100 - meatChance) + 5, 1f - (meatPercent / 2), meatPercent * 2, 50);
    }

	protected override void ItemUpdate()
	{
		if(IsSwinging())
		{
            foreach(Collider2D currColl in collisions)
            {
                if (currColl != null && currColl.gameObject.activeSelf && currColl.gameObject.activeSelf && cbs.Contains(currColl.gameObject.tag) && !IsAttachedToSelf(currColl.gameObject))
                {
					IDamageable iDamageable = currColl.gameObject.GetComponent<IDamageable>();
					// Enemy colliders can sit on child objects, so the root object is searched
					// when the hit object has no IDamageable.
					if(iDamageable == null && currColl.gameObject.tag == "InteriorEnemy")
					{
						iDamageable = currColl.transform.root.GetComponent<IDamageable>();
					}
					
					if(iDamageable != null)
					{
						// The charge-scaled part is truncated before the booster is added:
						// multiplier 1.5 with damage 1 gives (int)1.5 = 1, plus damageBooster.
						iDamageable.ApplyDamage((int)(GetChargeMultiplier() * damage) + GlobalStats.damageBooster, isMyPlayer, upperLeft.transform.position, gameObject); // apply damage with bonus from charge
						if (!sliceSound.isPlaying)
						{
							sliceSound.Play();
						}

						if (isMyPlayer && currColl.gameObject.tag == "InteriorEnemy" && myRand.GetRand())
						{
							NetworkManagerBehavior.myPlayerNetworking.CallCmdCreateGem(NetworkManagerBehavior.myLocalPlayer);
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
