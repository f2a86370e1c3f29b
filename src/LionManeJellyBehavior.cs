/*
 * Jellyfish enemy that grabs and hurts the submarine. At start the server moves it to a spawn
 * point and keeps pushing the tentacle height into a SyncVar. Each frame, every instance stretches
 * or retracts its tentacles, and while the grab trigger holds the sub it pulls on the sub's
 * velocity. The server also deals damage on a cooldown while the sub stays in the hurt trigger.
 * That damage goes to the shields, or straight to the hull when ignoreShields is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class LionManeJellyBehavior : NetworkBehaviour {
	[Header("Properties which MUST be rigged")]
	public ExteriorEnemyTriggerChecker hurtSubTriggerChecker;
	public ExteriorEnemyTriggerChecker grabSubTriggerChecker;
	public CheckForOverlapInPhysicsLayer rockLayerChecker;
	public GameObject tentaclesParent;
	public bool ignoreShields;

	[Header("Properties to watch for debugging")]
	[SerializeField]float damageTimer;
	public float tentacleScale;
	[SyncVar(hook = "NetworkSyncTentacleScale")]
	public float syncTentacleScale;
	[SerializeField] bool hasDented;

	/// <summary>
	/// On a host (a server with a local client) the setter calls the hook directly.
	/// syncVarHookGuard stops the hook's own assignment back into this property from recursing.
	/// SetSyncVar then stores the value under dirty bit 1.
	/// </summary>
	public float NetworksyncTentacleScale {
		get {
			return syncTentacleScale;
		}
		set {
			if (NetworkServer.localClientActive && !syncVarHookGuard) {
				syncVarHookGuard = true;
				NetworkSyncTentacleScale (value);
				syncVarHookGuard = false;
			}
			SetSyncVar (value, ref syncTentacleScale, 1u);
		}
	}

	[Header("Adjustable settings")]
	[Range(0,240)] public int minDamage = 50;
	[Range(0,240)] public int maxDamage = 50;
	public float pullVelocityLerp = 1f;
	public float pullScaleLerp = 1f;
	public float desiredYVel = 10f;
	public float timeBetweenDamage = 5f;
	public float tentacleScalingSpeed = 0.1f;
	public float maxTentacleScale = 2f;

	// Use this for initialization
	void Start () {
		if (isServer) {
			StartCoroutine (UpdateTentacleScale ());
			MoveToNearestEnemySpawnPoint ();
		}
		// Runs on every instance, not just the server, so rotation is reset everywhere.
		transform.rotation = Quaternion.identity;
	}

	// Update is called once per frame
	void Update () {
		// Tentacles retract when the sub is grabbed or they touch rock, and extend otherwise.
		bool tentaclesReel = (grabSubTriggerChecker.subInTrigger || rockLayerChecker.isOverlapping);
		ReelTenacles (tentaclesReel);
		if (isServer) {
			// The timer is reset only when a hit lands. Until the sub enters the hurt trigger it
			// sits at or below zero, so the first contact hits at once.
			if (damageTimer > 0) {
				damageTimer -= Time.deltaTime;
			} else {
				if (hurtSubTriggerChecker.subInTrigger) {
					DamageSub ();
					damageTimer = timeBetweenDamage;
				}
			}
		}
	}

	/// <summary>
	/// Runs when the synced value changes. It stores the value, then applies it to the tentacles' y
	/// scale and keeps their x scale.
	/// </summary>
	void NetworkSyncTentacleScale(float newVal){
		NetworksyncTentacleScale = newVal;
		if (tentaclesParent != null) {
			Vector3 syncedScale = new Vector3 (tentaclesParent.transform.localScale.x, syncTentacleScale, 1f);
			tentaclesParent.transform.localScale = syncedScale;
		} else {
			Debug.LogError ("GameObject tentaclesParent was null when running SyncVar hook LionManeJellyBehavior.NetworkSyncTentacleScale()");
		}
	}

	void ReelTenacles(bool inward){
		// The retracted target is 0.1 on y; the extended target is maxTentacleScale.
		Vector3 tentacleScale = new Vector3 (1f, .1f, 1f);
		if (inward) {
			if (grabSubTriggerChecker.subInTrigger) {
				PullInSub ();
			}
		} else {
			tentacleScale = new Vector3 (1f, maxTentacleScale, 1f);
		}
		// The step is pullScaleLerp * 60 per second. At 60 fps with pullScaleLerp 1 that is 1 per
		// frame, so going from 2 down to 0.1 takes two frames.
		tentaclesParent.transform.localScale = Vector3.MoveTowards (tentaclesParent.transform.localScale, tentacleScale, pullScaleLerp * Time.deltaTime * 60f);
	}

	void DamageSub(){
		// The integer Random.Range excludes its upper bound, hence the +1; with both set to 50 the
		// damage is always 50.
		int damageToSub = Random.Range (minDamage, maxDamage + 1);
		if (!ignoreShields) {
			GameControllerBehavior.shieldBehavior.HitShields (damageToSub);
		} else {
			GameControllerBehavior.subStats.MakeBreakOrDent (1, true, damageToSub);
		}
	}

	void PullInSub(){
		GameObject sub = GameControllerBehavior.submarine;
		if (sub != null) {
			Rigidbody2D subRB = sub.GetComponent<Rigidbody2D> ();
			// The target is plus or minus desiredYVel, aimed at a point 4 units below the jelly.
			// For a jelly at y 10 and the sub at y 0, (10-4)-0 = 6 is positive, so the target is
			// +10.
			float verticalPullSpeed = desiredYVel * Mathf.Sign ((transform.position.y - 4f) - sub.transform.position.y);
			float horizontalPullSpeed = desiredYVel * Mathf.Sign (transform.position.x - sub.transform.position.x);
			Vector2 subY = new Vector2 (0f, verticalPullSpeed);
			// The target's x is zero, so this also eases the sub's horizontal velocity toward
			// zero, by at most pullVelocityLerp * 60 per second.
			subRB.velocity = Vector2.MoveTowards (subRB.velocity, subY, pullVelocityLerp * Time.deltaTime * 60f);
		}
	}

	IEnumerator UpdateTentacleScale(){
		// Resends the current tentacle y scale every 1 to 3 seconds for as long as this is the
		// server.
		while (isServer) {
			NetworksyncTentacleScale = tentaclesParent.transform.localScale.y;
			yield return new WaitForSeconds (Random.Range (1f, 3f));
		}
	}

	void MoveToNearestEnemySpawnPoint(){
		if (GameControllerBehavior.AIDM != null && GameControllerBehavior.submarine != null) {
			List<ExteriorSpawnPointBehavior> exteriorSpawnPoints = GameControllerBehavior.AIDM.ExteriorSpawnPoints;
			List<GameObject> nearestSpawnPoints = new List<GameObject> ();
			if (exteriorSpawnPoints.Count > 0) {
				foreach (ExteriorSpawnPointBehavior spawnPoint in exteriorSpawnPoints) {
					// A candidate is any spawn point more than 40 units below the sub or more than
					// 40 units to either side of it. Of these, the one nearest the jelly's current
					// position wins.
					if (spawnPoint.transform.position.y < GameControllerBehavior.submarine.transform.position.y - 40f
					    || Mathf.Abs (spawnPoint.transform.position.x - GameControllerBehavior.submarine.transform.position.x) > 40f) {
						nearestSpawnPoints.Add (spawnPoint.gameObject);
					}
				}
				if (nearestSpawnPoints.Count > 0) {
					GameObject nearestSpawnPoint = null;
					float shortestMag = float.MaxValue;
					foreach (GameObject spawnPoint in nearestSpawnPoints) {
						// Squared distance orders the points the same way as distance and skips
						// the square root.
						float testMag = Vector2.SqrMagnitude (transform.position - spawnPoint.transform.position);
						if (testMag < shortestMag) {
							nearestSpawnPoint = spawnPoint;
							shortestMag = testMag;
						}
					}
					if (nearestSpawnPoint != null) {
						transform.position = nearestSpawnPoint.transform.position;
						transform.localRotation = Quaternion.identity;
					}
				} else {
					// If no spawn point is far enough from the sub, a random one is used; the
					// integer range excludes Count, so the index is valid.
					int i = Random.Range (0, exteriorSpawnPoints.Count);
					Vector2 spawnPos = exteriorSpawnPoints [i].transform.position;
					transform.position = spawnPos;
					transform.localRotation = Quaternion.identity;
				}

			} else {
				Debug.LogError("LionManeJellyBehavior could not find any enemy spawn points when running MoveToNearestEnemySpawnPoint()");
				transform.localRotation = Quaternion.identity;
			}
		} else {
			Debug.LogError("Could not find AIDM or submarine when running LioneManyJellyBehavior.MoveToNearestEnemySpawnPoint()");
			transform.localRotation = Quaternion.identity;
		}
	}
}
