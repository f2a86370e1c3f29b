/*
 * A melee tool that repairs and fights. FixedUpdate stores every collider overlapping the box
 * between upperLeft and lowerRight. While IsSwinging is true, ItemUpdate damages each active
 * overlapped object whose tag is in cbs, once per update for as long as the overlap lasts. Break
 * and Dent take damage plus GlobalStats.repairBooster, with a fix sound. InteractableWall takes
 * only the charged damage. InteriorEnemy takes combatDamage plus GlobalStats.damageBooster.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonkeyWrenchBehavior : WeaponParent {
	public int combatDamage;
	public int damage = 1;
	/// <summary>
	/// Starts as an empty array so an ItemUpdate before the first FixedUpdate iterates over
	/// nothing.
	/// </summary>
	private Collider2D [] collisions = new Collider2D [0];
	public AudioSource fixSound;
	public AudioSource damageSound;

	protected override HashSet<string> SetInteractableObjects () {
		HashSet <string> result = new HashSet <string> ();
		
		result.Add ("InteriorEnemy");
		result.Add ("InteractableWall");
		result.Add ("InteractableGround");
		result.Add ("Break");
		result.Add ("Dent");
		
		return result;
	}
	
	protected override void ItemUpdate () {
		if (IsSwinging ()) {
			foreach (Collider2D c in collisions) {
				if (c != null && c.gameObject.activeSelf) {
					if (cbs.Contains (c.gameObject.tag)) {
						if (c.gameObject.tag == "Break") {
							// The charged value is truncated before the booster is added:
							// multiplier 1.5 and damage 1 give (int)1.5 = 1, plus repairBooster.
							c.gameObject.GetComponent<IDamageable> ().ApplyDamage ((int)(GetChargeMultiplier () * damage) + GlobalStats.repairBooster, isMyPlayer, upperLeft.transform.position, this.gameObject, false);
						} 
						if (c.gameObject.tag == "Dent") {
							c.gameObject.GetComponent<IDamageable> ().ApplyDamage ((int)(GetChargeMultiplier () * damage) + GlobalStats.repairBooster, isMyPlayer, upperLeft.transform.position, this.gameObject, false);
						}
						if (c.gameObject.tag == "InteractableWall") {
							c.gameObject.GetComponent<IDamageable> ().ApplyDamage ((int)(GetChargeMultiplier () * damage), isMyPlayer, upperLeft.transform.position, this.gameObject, false);
						}
						if (c.gameObject.tag == "InteriorEnemy") {
							// Enemies for which IsAttachedToSelf is true are skipped.
							if (!IsAttachedToSelf (c.gameObject)) {
								IDamageable id = c.gameObject.GetComponent<IDamageable> ();
								if (id == null) {
									// Falls back to the root object when the hit collider sits on
									// a child without its own IDamageable.
									id = c.transform.root.GetComponent<IDamageable> ();
								}
								if (id != null) {
									id.ApplyDamage ((int)(GetChargeMultiplier () * combatDamage) + GlobalStats.damageBooster, isMyPlayer, upperLeft.transform.position, this.gameObject, false);
									damageSound.Play ();
								}
							}
						}
						if (c.gameObject.tag == "Break" || c.gameObject.tag == "Dent") {
							// Unity's float Random.Range accepts the bounds in either order, so
							// the pitch lands between 0.8 and 1.2.
							fixSound.pitch = Random.Range (1.2f, 0.8f);
							// Repeated hits on later frames change the pitch but do not restart a
							// sound that is already playing.
							if (!fixSound.isPlaying) {
								fixSound.Play ();
							}
						}
					}
				}
			}
		}
	}

	public void FixedUpdate () {
		// Refreshed on the physics step; OverlapAreaAll uses the axis-aligned box with these two
		// points as opposite corners.
		collisions = Physics2D.OverlapAreaAll (upperLeft.transform.position, lowerRight.transform.position);
	}
	
	public override ArmInteraction GetArmInteraction () {
		return ArmInteraction.swing;
	}
}
