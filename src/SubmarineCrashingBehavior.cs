/*
 * Turns sudden changes in the sub's speed into shield damage. FixedUpdate compares squared speed
 * between physics steps. A jump above velocityDifferenceForDent that comes within 0.1 s of a
 * collision sends CallCmdHitShields: 80 above velocityDifferenceForBreak, otherwise 20. The hit is
 * sent only with authority and while health is above zero. Update re-enables crashing after
 * crashAgainTime.
 */
using UnityEngine;
using UnityEngine.Networking;

[NetworkSettings(channel = 2, sendInterval = 0.1f)]
public class SubmarineCrashingBehavior : NetworkBehaviour {

	float velocityCurrent;
	float velocityPrevious;
	public float velocityDifference;
	public float maxVelocityDifference;

	public float velocityDifferenceForDent = 300f;
	public float velocityDifferenceForBreak = 600f;

	float crashAgainTimer = 0f;

	public float crashAgainTime = 0.3f;
	public bool canCrash = true;

	bool hasCollidedRecently = false;

	private Rigidbody2D rb;

	void Start () {

		rb = GetComponent<Rigidbody2D>();
	}

	void Update () {

		if(crashAgainTimer > 0f) {

			crashAgainTimer -= Time.deltaTime;
		}
		else {

			canCrash = true;
		}
	}

	void FixedUpdate () {

		velocityPrevious = velocityCurrent;

		// The thresholds apply to squared speed: going from speed 20 to 5 gives 400 - 25 = 375,
		// above the dent threshold of 300 but below the break threshold of 600.
		velocityCurrent = rb.velocity.sqrMagnitude;

		velocityDifference = Mathf.Abs(velocityCurrent - velocityPrevious);

		if(canCrash && velocityDifference > velocityDifferenceForDent) {

			// The cooldown starts even when no damage is sent, so a later spike within
			// crashAgainTime is ignored.
			crashAgainTimer = crashAgainTime;

			canCrash = false;

			if(hasAuthority && hasCollidedRecently && GameControllerBehavior.subStats.subHealth > 0) {

				if(velocityDifference > velocityDifferenceForBreak) {

					NetworkManagerBehavior.myPlayerNetworking.CallCmdHitShields(80);
				}
				else {

					NetworkManagerBehavior.myPlayerNetworking.CallCmdHitShields(20);
				}
			}
		}
	}

	void OnCollisionEnter2D (Collision2D col) {

		hasCollidedRecently = true;

		Invoke("ResetHasCollidedRecently", 0.1f);
	}

	void ResetHasCollidedRecently () {

		hasCollidedRecently = false;
	}
}
