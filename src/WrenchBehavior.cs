/*
 * A swinging tool that both repairs and fights. FixedUpdate collects every collider overlapping
 * the box between upperLeft and lowerRight. While swinging, ItemUpdate damages each collected
 * active collider whose tag is in the interactable set. Break and Dent take charge-scaled damage
 * plus repairBooster and play the fix sound. InteractableWall takes charge-scaled damage only.
 * InteriorEnemy objects not attached to the wielder take charge-scaled combatDamage plus
 * damageBooster.
 */
using UnityEngine;
using System.Collections.Generic;

public class WrenchBehavior : WeaponParent {

	/// <summary>
	/// Starts empty, so ItemUpdate iterates over nothing before the first FixedUpdate.
	/// </summary>
	private Collider2D[] collisions = new Collider2D[0];
	public int damage = 1;
	public int combatDamage;

	public AudioSource fixSound;
	public AudioSource damageSound;

	/// <summary>
	/// InteractableGround is in the set but has no branch in ItemUpdate, so it passes the filter
	/// with no effect.
	/// </summary>
	protected override HashSet<string> SetInteractableObjects () {
		HashSet<string> interactableObjects = new HashSet<string>();
		interactableObjects.Add("InteriorEnemy");
		interactableObjects.Add("InteractableWall");
		interactableObjects.Add("InteractableGround");
		interactableObjects.Add("Break");
		interactableObjects.Add("Dent");

		return interactableObjects;
	}

	protected override void ItemUpdate () {
		if (IsSwinging()) {
			foreach (Collider2D collider in this.collisions) {
				//For each collider in collisionslist

				if (collider != null && collider.gameObject.activeSelf && cbs.Contains(collider.gameObject.tag)) {
					// The scaled value is truncated before the booster is added. For example, a
					// charge multiplier of 1.5 with damage 1 gives 1, plus repairBooster.
					if (collider.gameObject.tag == "Break") {
						collider.gameObject.GetComponent<IDamageable>().ApplyDamage((int)(GetChargeMultiplier() * damage) + GlobalStats.repairBooster, isMyPlayer, upperLeft.transform.position, this.gameObject);
					}
					if (collider.gameObject.tag == "Dent") {
						collider.gameObject.GetComponent<IDamageable>().ApplyDamage((int)(GetChargeMultiplier() * damage) + GlobalStats.repairBooster, isMyPlayer, upperLeft.transform.position, this.gameObject);
					}
					if (collider.gameObject.tag == "InteractableWall") {
						collider.gameObject.GetComponent<IDamageable>().ApplyDamage((int)(GetChargeMultiplier() * damage), isMyPlayer, upperLeft.transform.position, this.gameObject);
					}
					if (collider.gameObject.tag == "Break" || collider.gameObject.tag == "Dent") {
						fixSound.pitch = Random.Range(1.2f, 0.8f);
						if (!fixSound.isPlaying) {
							fixSound.Play();
						}
					}
					// When the enemy collider itself has no IDamageable, the hit falls back to its
					// root's IDamageable, so hits on child colliders still reach the enemy.
					if (collider.gameObject.tag == "InteriorEnemy" && !IsAttachedToSelf(collider.gameObject)) {
						IDamageable target = collider.gameObject.GetComponent<IDamageable>();
						if (target == null) {
							target = collider.transform.root.GetComponent<IDamageable>();
						}
						if (target != null) {
							target.ApplyDamage((int)(GetChargeMultiplier() * combatDamage) + GlobalStats.damageBooster, isMyPlayer, upperLeft.transform.position, this.gameObject);
							damageSound.Play();
						}
					}
				}
			}
		}
	}

	public void FixedUpdate() {
        // Refreshed on each physics step. ItemUpdate acts on the latest overlap every time it
        // runs, so the same collider can take damage repeatedly while the swing lasts.
        collisions = Physics2D.OverlapAreaAll(upperLeft.transform.position, lowerRight.transform.position);
	}

    public override ArmInteraction GetArmInteraction() {
        return ArmInteraction.swing;
    }
}
