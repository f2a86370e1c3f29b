/*
 * While the item is swinging, it acts on every collider inside the box between its two corner
 * markers. Non-player targets with an IDamageable take damage plus the global booster. Other
 * players are healed through a networked damage request with a negative amount and may have their
 * afflictions cured. FixedUpdate refreshes the collider array that ItemUpdate reads, and a
 * half-second Invoke limits how often healing happens.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Collections.Generic;

public class healthkitBehavior : WeaponParent {

	public AudioSource healSound1;
	public AudioSource healSound2;
	public AudioSource healSound3;
	public AudioSource damageSound;
	public ArmInteraction armAction = ArmInteraction.swing;
	public int damage = 1;
	public int healing = 1;
	private bool canHeal = true;
	public float chanceToCure = 10;
	/// <summary>
	/// Starts empty so the swing loop does nothing until the first FixedUpdate fills it.
	/// </summary>
	private Collider2D[]  collisions = new Collider2D[0];

	protected override HashSet<string> SetInteractableObjects() {
		HashSet<string> uninterruptedItemHash = new HashSet<string> ();
		uninterruptedItemHash.Add ("InteriorEnemy");
		uninterruptedItemHash.Add ("InteractableWall");
		uninterruptedItemHash.Add ("InteractableGround");
		uninterruptedItemHash.Add ("Player");
		uninterruptedItemHash.Add ("NPCPlayer");
		return uninterruptedItemHash;
	}


	//MAIN ITEM BEHAVIOR

	protected override void ItemUpdate(){ 
		//DAMAGE RELEVANT OBJECTS
		if (IsSwinging()) {
			foreach(Collider2D col in collisions) {
				if (col != null && col.gameObject.activeSelf && cbs.Contains(col.gameObject.tag)) {
					// Players, NPC players and anything attached to the holder go to the heal
					// branch instead of taking damage.
					if (col.gameObject.tag != "Player" && col.gameObject.tag != "NPCPlayer" && !IsAttachedToSelf(col.gameObject)) {
						IDamageable damageableScript = col.gameObject.GetComponent<IDamageable> ();
						// An interior enemy's collider may lack the script itself, so its root
						// object is tried.
						if (damageableScript == null && col.gameObject.tag == "InteriorEnemy") {
							damageableScript = col.transform.root.GetComponent<IDamageable> ();
						}
						if (damageableScript != null) {
							damageableScript.ApplyDamage (
								damage + GlobalStats.damageBooster, 
								isMyPlayer,
								upperLeft.transform.position,
								gameObject
							);
							if (!damageSound.isPlaying) {
								damageSound.Play ();
							}
						}
					} else if (col.gameObject != myPlayer && canHeal &&
						col.gameObject.GetComponent<NetworkIdentity>() != null//think this conditional was legacy after removing set owners
					) {
						if (isMyPlayer) {
							// Healing is sent as negative damage scaled by charge. For example, a
							// multiplier of 1.5 with healing 1 gives (int)-1.5 = -1, because the
							// cast truncates toward zero. Only the local owner sends it.
							NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestApplyDamagePlayer (col.gameObject, 
								(int)(GetChargeMultiplier() * -1 * healing), false, false);
							if (!healSound1.isPlaying) {
								healSound1.Play ();
							}
						}
						// The cooldown is set on every client, even one that sent nothing, so the
						// cure roll also happens at most once per half second.
						canHeal = false;
						Invoke ("ResetCanHeal", 0.5f);
						// chanceToCure is a percentage. With 10, roughly one roll in ten passes.
						if (Random.Range (0f, 100f) <= chanceToCure) {
							GameObject player = col.gameObject;
							DrownBehavior playerDrownScript = player.GetComponentInChildren<DrownBehavior> ();
							MouthBehavior playerMouthScript = player.GetComponentInChildren<MouthBehavior> ();
							if (playerDrownScript != null && playerMouthScript != null) {
								if (playerMouthScript.afflicted) {
									playerMouthScript.afflicted = false;
									GameControllerBehavior.activityLog.AddLog ("Afflictions Cured!", Color.yellow, 10);
									playerMouthScript.afflictedHeart.GetComponent<Image> ().enabled = false;
									foreach (GameObject afflictionFace in playerDrownScript.afflictionFaces) {
										afflictionFace.SetActive (false);
									}
								}
								playerDrownScript.CureAllAfflictions (false);
							}
						}
					}
				}
			}
		}
	}

	public void FixedUpdate() {
		// The two corners span an axis-aligned box, and every collider overlapping it is returned.
		collisions = Physics2D.OverlapAreaAll (upperLeft.transform.position, lowerRight.transform.position);
	}

	public override ArmInteraction GetArmInteraction (){
		return armAction;
	}

	void ResetCanHeal() {
		canHeal = true;
	}
}
