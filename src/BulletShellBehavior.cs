/*
 * Animates an ejected shell without a physics body. On creation it picks a random launch direction
 * within maxAngleFromVerticalInDeg of straight up, along with a random speed, spin, pitch and
 * volume, plays its sound, and schedules its own destruction after lifetime seconds. FixedUpdate
 * then moves and spins it by hand on each physics step.
 */
using UnityEngine;

public partial class BulletShellBehavior : MonoBehaviour {
	[Header ("Control Options")]
	public float lifetime;
	public float minVelocity;
	public float maxVelocity;
	public float minAngularVelocity;
	public float maxAngularVelocity;
	public float gravity;
	public float maxAngleFromVerticalInDeg;
	public float minPitch = 0.8f;
	public float maxPitch = 0.9f;
	public float avgVolume = 0.9f;
	private Vector3 velocity;
	private float angularVelocity;
	private AudioSource bulletSound;

	void Awake () {
		Invoke ("DestroySelf", lifetime);
		// Adding 90 centres the range on straight up; for example, a maximum of 30 gives angles
		// from 60 to 120 degrees.
		float angleInDeg = Random.Range(-maxAngleFromVerticalInDeg, maxAngleFromVerticalInDeg) + 90;
		Vector3 dir = new Vector3 (Mathf.Cos (angleInDeg * Mathf.Deg2Rad), Mathf.Sin (angleInDeg * Mathf.Deg2Rad));
		float randVel = Random.Range (minVelocity, maxVelocity);
		velocity = dir * randVel;
		angularVelocity = Random.Range (minAngularVelocity, maxAngularVelocity);
		bulletSound = GetComponent<AudioSource> ();
		bulletSound.pitch = Random.Range (minPitch, maxPitch);
		bulletSound.volume = Random.Range (avgVolume * 0.9f, avgVolume * 1.1f);
		bulletSound.Play ();
	}

	void DestroySelf(){
		Destroy (this.gameObject);
	}

	void OnDestroy(){
		CancelInvoke ();
	}

	void FixedUpdate() {
		// Velocity and gravity are in units per physics step, not per second.
		velocity.y -= gravity;
		transform.position = transform.position + velocity;
		transform.Rotate (0f, 0f, angularVelocity);
	}
}
