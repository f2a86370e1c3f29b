/*
 * Melee knife weapon. FixedUpdate caches every collider overlapping the box between the upperLeft
 * and lowerRight markers. While the weapon is swinging, ItemUpdate damages each cached, active
 * object whose tag is in cbs and that is not attached to this weapon, scaling damage by the charge
 * multiplier plus GlobalStats.damageBooster. When the local player's hit lands on an interior
 * enemy with a ragdoll, a weighted random roll may request meat through the player's networking.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButcherKnifeBehavior : WeaponParent {
	public int damage = 1;
	private Collider2D[] collisions = new Collider2D[0];
	public int meatChance;
	private FRandom_Boolean myRand;
	public AudioSource sliceSound;

	protected override HashSet<string> SetInteractableObjects(){
		var interactableObjects = new HashSet<string> ();
		interactableObjects.Add ("InteriorEnemy");
		interactableObjects.Add ("InteractableWall");
		interactableObjects.Add ("InteractableGround");
		return interactableObjects;
	}

	protected override void WeaponAwake(){
		// meatChance is a whole percentage; for example, 20 becomes 0.2 for the boolean generator.
		float meatChanceAsPercentage = (float)meatChance / 100.0f;
		myRand = new FRandom_Boolean (meatChanceAsPercentage, (meatChance * 2) + 1, (100 - meatChance) + 5, 1 - (meatChanceAsPercentage / 2), meatChanceAsPercentage * 2, 50);
	}
	protected override void ItemUpdate ()
	{
		if (IsSwinging ()) {
			foreach (Collider2D c in collisions) {if (c != null && c.gameObject.activeSelf && c.gameObject.activeSelf && cbs.Contains (c.gameObject.tag) && !IsAttachedToSelf(c.gameObject)) {
					IDamageable damageable = c.gameObject.GetComponent<IDamageable> ();
					// Interior enemies may keep IDamageable on their root rather than on the
					// collider's object, so the lookup falls back to the root.
					if (damageable == null && (c.gameObject.tag == "InteriorEnemy")) {
						damageable = c.transform.root.GetComponent<IDamageable>();
					}
					if (damageable != null) {
						damageable.ApplyDamage ((int)(GetChargeMultiplier() * damage) + GlobalStats.damageBooster, isMyPlayer, upperLeft.transform.position, this.gameObject, false);
						// A hit is skipped for sound while the slice is still playing, so hits on
						// several colliders do not restart it.
						if (!sliceSound.isPlaying) {
							sliceSound.pitch = Random.Range (0.95f, 1.05f);
							sliceSound.Play ();
						}
						// Only the owning player's client rolls for meat, so one hit does not
						// create meat on every client.
						if (isMyPlayer) {
							if(c.gameObject.tag == "InteriorEnemy"){
								if (c.gameObject.transform.root.GetComponent<InteriorEnemyRagDollBehavior>() != null) {
									Debug.Log ("Butcher Ragdoll");
									if (myRand.GetRand()) {
										NetworkManagerBehavior.myPlayerNetworking.CallCmdCreateMeat (NetworkManagerBehavior.myLocalPlayer);

									}

								} 
							}

						}

					}
				}
			}

		}
	}

	public void FixedUpdate(){
		collisions = Physics2D.OverlapAreaAll (upperLeft.transform.position, lowerRight.transform.position);
	}

	public override ArmInteraction GetArmInteraction(){
		return ArmInteraction.swing;
	}
}
