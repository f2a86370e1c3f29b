/*
 * Each physics step, clears the sibling walker enemy's target if that target is the player using
 * any bed found at Start. Beds created later are not in the list.
 */
using UnityEngine;

public class DontTargetPlayerInBed : MonoBehaviour {

	InteriorEnemyWalkerBehavior walkerBehavior;
	BedBehavior[] allBeds;

	void Start () {
		walkerBehavior = GetComponent<InteriorEnemyWalkerBehavior>();
		allBeds = FindObjectsOfType<BedBehavior>();
	}
	
	void FixedUpdate () {
		if (walkerBehavior != null) {
			GameObject myTarget = walkerBehavior.myTarget;
			bool isTargetingPlayerInBed = false;
			if (myTarget != null) {
				foreach (BedBehavior bed in allBeds) {
					if (bed.playerUsing == myTarget) {
						isTargetingPlayerInBed = true;
						break;
					}
				}
				if (isTargetingPlayerInBed) {
					walkerBehavior.myTarget = null;
				}
			}
		}
	}
}
