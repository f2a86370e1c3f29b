/*
 * A child of a puddle samples a box around the puddle's surface at random intervals and decides
 * whether the parent PuddleBehavior should throw a water drop. The sampled collider array is kept
 * between samples, so Update can add surface time, every frame, to each water drop still listed in
 * it.
 */
using UnityEngine;
using System.Collections;

public partial class PuddleSurfaceBehavior : MonoBehaviour {
	/// <summary>
	/// These offsets widen the sampled box outward from the corner points: the 1 values move the
	/// upper-left corner, the 2 values the bottom-right one.
	/// </summary>
	public float collisionXOffset1;
	public float collisionXOffset2;
	public float collisionYOffset1;
	public float collisionYOffset2;
	/// <summary>
	/// Holds the latest sample: every overlapping collider, not only drops, unchanged between
	/// samples.
	/// </summary>
	public Collider2D[] dropsColliding;
	PolygonCollider2D myPuddleCollider;
	PuddleBehavior myPuddleBehavior;
	PuddleTriggerBehavior myPuddleTriggerBehavior;
	GameObject myPuddle;
	Vector2 upperLeftColliderPoint;
	Vector2 bottomRightColliderPoint;

	public float chanceToSpawnDrop;

	void Start() {
		myPuddle = transform.parent.gameObject;
		myPuddleCollider = myPuddle.GetComponent<PolygonCollider2D> ();
		myPuddleBehavior = myPuddle.GetComponent<PuddleBehavior> ();
		myPuddleTriggerBehavior = myPuddle.GetComponentInChildren<PuddleTriggerBehavior> ();
	}

	void OnEnable() {
		StartCoroutine (ChooseToSpawnDrop ());
	}

	void OnDisable() {
		StopAllCoroutines ();
	}
	
	void Update () {
		// Surface time is added only while the sample holds more than two colliders, and only to
		// objects tagged Water Drop.
		if (dropsColliding != null && dropsColliding.Length > 2) {
			foreach (Collider2D colliding in dropsColliding) {
				if (colliding != null && colliding.gameObject != null && colliding.gameObject.tag == "Water Drop") {
					WaterDropBehavior colliderScript = colliding.gameObject.GetComponent<WaterDropBehavior> ();
					colliderScript.surfaceTime += Time.deltaTime;
				}
			}
		}
	}

	IEnumerator ChooseToSpawnDrop() {
		int colliderFrames;
		// Waits one frame because OnEnable runs before Start, and the components read below are
		// assigned in Start.
		yield return null;

		while (gameObject.activeSelf) {
			colliderFrames = Random.Range (5, 20);
			// Samples only while the puddle is visible, using the same 1.1 * minYScale rule as
			// PuddleBehavior.
			if (myPuddleBehavior.transform.localScale.y > myPuddleBehavior.minYScale * 1.1f) {
				upperLeftColliderPoint = myPuddleCollider.points [4];
				bottomRightColliderPoint = myPuddleCollider.points [1];
				// The parent's collider points are converted with this child's transform.
				upperLeftColliderPoint = transform.TransformPoint (upperLeftColliderPoint);
				bottomRightColliderPoint = transform.TransformPoint (bottomRightColliderPoint);
				float upperLeftX = upperLeftColliderPoint.x - collisionXOffset1;
				float upperLeftY = upperLeftColliderPoint.y + collisionYOffset1;
				float bottomRightX = bottomRightColliderPoint.x + collisionXOffset2;
				float bottomRightY = bottomRightColliderPoint.y - collisionYOffset2;
				upperLeftColliderPoint = new Vector2 (upperLeftX, upperLeftY);
				bottomRightColliderPoint = new Vector2 (bottomRightX, bottomRightY);
				dropsColliding = Physics2D.OverlapAreaAll (upperLeftColliderPoint, bottomRightColliderPoint);

				// A roll in [0, (n + 1) * frames] must reach n minus half the puddle's x scale,
				// clamped to [0, n]. E.g. 4 colliders, 10 frames and an x scale of 2 give a roll
				// up to 50 against 3; with no colliders the test always passes.
				chanceToSpawnDrop = Random.Range (0f, (float)((dropsColliding.Length + 1) * colliderFrames));
				float puddleScale = myPuddle.transform.localScale.x;
				float scaleModifier = Mathf.Clamp (dropsColliding.Length - (puddleScale * 0.5f), 0, dropsColliding.Length);
				if (chanceToSpawnDrop >= scaleModifier) {
					int randomColliderPoint = 0; // We want to make all the drops in the center because they behave better in flight due to their large colliders.
					if(randomColliderPoint == (int)LeftRight.LEFT && !myPuddleTriggerBehavior.dontCheckLowerLeft) {
						myPuddleBehavior.SpawnWaterDropLeft ();
					} else if (randomColliderPoint == (int)LeftRight.RIGHT && !myPuddleTriggerBehavior.dontCheckLowerRight) {
						myPuddleBehavior.SpawnWaterDropRight ();
					} else {
						myPuddleBehavior.SpawnWaterDropCenter();
					}
				}
			}
			// Waits 5–20 frames' worth of time at 60 fps, about 0.08–0.33 s.
			yield return new WaitForSeconds (colliderFrames * 0.01666666666666666666666666666667f); // Magic number is the # of seconds on a frame at 60fps.
		}
	}
}
