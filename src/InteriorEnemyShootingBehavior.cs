/*
 * Fires projectiles from the mouth collider, but only on the server instance, and does so through
 * the local player's networking command. The parent's horizontal scale sets which way each shot
 * faces. The walker component supplies the cooldown and the interval for copying its target.
 */
using UnityEngine;

public partial class InteriorEnemyShootingBehavior : MonoBehaviour {
	public InteriorEnemyWalkerBehavior myWalkerBehavior;
	InteriorEnemyProjectileBehavior myProjectileBehavior;
	public Animator myAnimator;
	public CircleCollider2D myMouth;
	public bool reverseDirection;
	public GameObject myParent;
	public GameObject projectile;
	public GameObject myTarget;
	Vector3 projectileLeft;
	Vector3 projectileRight;

	public bool canShoot = true;
	float targetUpdateTime;
	// Use this for initialization
	void Start () {
		myAnimator = GetComponentInParent<Animator> ();
		targetUpdateTime = myWalkerBehavior.targetUpdateTime;
		TargetUpdate ();

		projectileLeft = new Vector3 (-1, 1,1);
		projectileRight = new Vector3 (1, 1,1);
	}

	private void OnDisable () {
		CancelInvoke ();
	}

	// Update is called once per frame
	void Update () {
		if (myMouth.enabled && canShoot && myParent.GetComponent<InteriorEnemyDamageController> ().isServer) {
			Vector3 scale = new Vector3 (1, 1, 1);
			// A negative parent x scale gives a right-facing projectile and a positive one gives a
			// left-facing one; reverseDirection swaps these, and a zero x scale keeps (1,1,1).
			if (myParent.transform.localScale.x < 0) {
				scale = projectileRight;
			}
			if (myParent.transform.localScale.x > 0) {
				scale = projectileLeft;
			}
			if (reverseDirection) {
				if (myParent.transform.localScale.x > 0) {
					scale = projectileRight;
				}
				if (myParent.transform.localScale.x < 0) {
					scale = projectileLeft;
				}
			}

			NetworkManagerBehavior.myPlayerNetworking.CallCmdMakeInteriorEnemyProjectile (projectile, myMouth.bounds.center, scale, Quaternion.identity);
			canShoot = false;
			// canShoot stays false until ResetCanShoot runs, so at most one shot is fired per
			// stallTime.
			Invoke ("ResetCanShoot", myWalkerBehavior.stallTime);
		}
	}

	void ResetCanShoot () {
		canShoot = true;
	}

	/// <summary>
	/// This method reschedules itself each time it runs, and only the CancelInvoke in OnDisable
	/// stops the loop.
	/// </summary>
	void TargetUpdate () {
		myTarget = myWalkerBehavior.myTarget;

		Invoke ("TargetUpdate", targetUpdateTime);
	}
}
