/*
 * Models a networked puddle whose height (y scale) moves in step with a volume value, grown by
 * Increasevolume and shrunk by DecreaseVolume. Each frame Update hides the sprite while the puddle
 * is near its minimum height and marks it active when the local player is close. Start sets up two
 * Invoke chains: one lets the server push scale and volume to clients through PuddleStateUpdate,
 * and one retries until the puddle can register with the flood system controller. While the flood
 * controller's effect count is under a cap, the current water type picks a server-only routine
 * that counts down its own timer, then spawns a hazard inside the puddle's bounds or strengthens
 * blockers on doors the trigger child reports. SpawnWaterDrop throws drops from collider corners
 * through the Left, Right and Center wrappers.
 */
using UnityEngine;
using UnityEngine.Networking;

[NetworkSettings(channel = 1, sendInterval = 0.05f)]
public partial class PuddleBehavior : NetworkBehaviour {
	/// <summary>
	/// Scratch buffer shared by the hazard spawners: each overwrites it with the console colliders
	/// found near its candidate point, and a non-empty result rejects that point.
	/// </summary>
	public Collider2D[] possibleConsoles;
    /// <summary>
    /// Lower bound on y scale: DecreaseVolume stops at it, and the sprite is hidden while y is
    /// under 110% of it.
    /// </summary>
    public float minYScale;
	/// <summary>
	/// Growth stops once y reaches this, but the check comes before each step, so y can end up to
	/// fillSpeed * 1.25 above it. A third of it (a quarter for volcanic water) is also the height a
	/// puddle must pass before any hazard countdown runs.
	/// </summary>
	public float maxYScale;
	/// <summary>
	/// Tracks y scale: each unit of volume stands for fillSpeed of height. Drops are thrown only
	/// while it is above 2.
	/// </summary>
	public float volume;
	[Range (0.0001f, 0.3f)]
	public float fillSpeed;
	public bool dontSpawnLeft;
	public bool dontSpawnRight;
	/// <summary>
	/// Set when growth is attempted at or above maxYScale; cleared by any DecreaseVolume that
	/// actually shrinks the puddle.
	/// </summary>
	public bool reachedMaxVolume;
	/// <summary>
	/// Recomputed each Update from the local player's distance; SpawnWaterDrop does nothing while
	/// it is false.
	/// </summary>
	public bool active;
	/// <summary>
	/// Compared against a squared distance, so it holds the radius squared; e.g. a radius of 10
	/// units needs 100.
	/// </summary>
	public float activeRadiusSquared;
	PuddleTriggerBehavior myPuddleTrigger;
	GameObject myPlayer;
	public GameObject wallBarnaclePrefab;
	public GameObject wallFungusBarnaclePrefab;
	public GameObject ghostSpawnPrefab;
	public GameObject moldBornPrefab;
	public GameObject doorIcePrefab;
	public GameObject doorVinePrefab;
	public GameObject plantPrefab;
	public GameObject algaePrefab;
	public GameObject boilingWaterPrefab;
	PuddleStateUpdate stateUpdater;
	PolygonCollider2D myCollider;
	SpriteRenderer myRenderer;
	public bool rigged;

	/// <summary>
	/// Single-bit mask for the layer named Console, built in Start and used for the overlap test at
	/// each hazard spawn point.
	/// </summary>
	LayerMask consoleLayer;

	/// <summary>
	/// Each effect has a min/max pair that gives the delay after a successful spawn (scaled by
	/// ModTimeForPlayerCount) and a private countdown whose initial value is the delay before the
	/// first attempt.
	/// </summary>
	public float minTimeToBarnacle = 5;
	public float maxTimeToBarnacle = 10;
	private float barnacleTimer = 5;

	public float minTimeToGhost = 10;
	public float maxTimeToGhost = 20;
	private float ghostTimer = 15;

	public float minTimeToIce = 5;
	public float maxTimeToIce = 10;
	private float iceTimer = 10;

	public float minTimeToVines = 5;
	public float maxTimeToVines = 10;
	private float vineTimer = 10;

	public float minTimeToPlant = 5;
	public float maxTimeToPlant = 20;
	private float plantTimer = 15;

	public float minTimeToAlgae = 10;
	public float maxTimeToAlgae = 20;
	private float algaeTimer = 10;

	public float minTimeToBoil = 5;
	public float maxTimeToBoil = 20;
	private float boilingWaterTimer = 5;

	void Awake() {
		// Every puddle starts 20 high on y before Start runs; OnRigged, when called, drops it to
		// 1.4.
		transform.localScale = new Vector3(transform.localScale.x, 20, transform.localScale.z);
	}

	void OnDisable() {
		// Stops the SynchronizeVolume and FindFloodController chains. Start runs only once, so
		// re-enabling the component does not restart them.
		CancelInvoke ();
	}

	void Start () {
		myCollider = GetComponent<PolygonCollider2D>();
		myPuddleTrigger = GetComponentInChildren<PuddleTriggerBehavior>();
		stateUpdater = GetComponent<PuddleStateUpdate> ();
		myRenderer = GetComponent<SpriteRenderer> ();
		// Wider puddles rise more slowly per unit of volume: with an x scale of 3, fillSpeed =
		// 0.27 / 3 = 0.09.
		fillSpeed = 0.27f / transform.localScale.x;

		// The first sync fires after a random 0.5–1.5 s, so puddles do not all sync on the same
		// frame; on the server SynchronizeVolume then reschedules itself.
		Invoke ("SynchronizeVolume", Random.Range (.5f, 1.5f));
		Invoke ("FindFloodController", .25f);

		consoleLayer = 1 << LayerMask.NameToLayer ("Console");
	}

	/// <summary>
	/// Collapses the puddle to a minimum of 1.4 and takes fillSpeed from the parent's x scale
	/// rather than its own.
	/// </summary>
	public void OnRigged () {
		minYScale = 1.4f;
		transform.localScale = new Vector3(transform.localScale.x, minYScale, transform.localScale.z);
		fillSpeed = 0.27f / transform.parent.localScale.x;
		rigged = true;
	}

	void Update () {
		// Runs every frame on every peer; the effect routines themselves check isServer before
		// acting.
		CheckForWaterEffects ();
		
		// Cleared each frame, so grew reports only growth since this component's last Update.
		myPuddleTrigger.grew = false;

		// Until the local player exists, FindMyPlayer is retried each frame and active keeps its
		// previous value.
		if (myPlayer == null) {
			FindMyPlayer ();
		} else {
			// Squared distance avoids a square root; e.g. a player 3 to the right and 4 up gives 9
			// + 16 = 25.
			float distanceSquared = Mathf.Pow (myPlayer.transform.position.x - transform.position.x, 2) + Mathf.Pow (myPlayer.transform.position.y - transform.position.y, 2);
			if (distanceSquared < activeRadiusSquared) {
				active = true;
			} else {
				active = false;
			}
		}

		// Hidden below 1.1 * minYScale; e.g. a minYScale of 1.4 hides the sprite below a height of
		// 1.54.
		myRenderer.enabled = true;
		if (transform.localScale.y < minYScale * 1.1f) {
			myRenderer.enabled = false;
		}
	}

	public void Increasevolume () {
		// The trigger is marked as grown even when the puddle is already full.
		myPuddleTrigger.grew = true;

		if (transform.localScale.y < maxYScale) {
			volume += 1.25f;
			transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y + fillSpeed * 1.25f, transform.localScale.z);
		} else {
			reachedMaxVolume = true;
		}
	}

	public void DecreaseVolume () {
		// Shrinks only while above minYScale, so the last step can leave y up to fillSpeed below
		// it.
		if (transform.localScale.y > minYScale) {
			volume -= 1;
			transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y - fillSpeed, transform.localScale.z);
			reachedMaxVolume = false;
			myPuddleTrigger.grew = false;
		}
	}

	public void UpdateVolume () {
	}
	/// <summary>
	/// Throws one pooled water particle from a puddle corner. colliderArrayPosition picks polygon
	/// point 0, 1 or 4 (index 1 for the right wrapper, 2 for the left). The point is moved to world
	/// space, jittered by the bounds, and given a random velocity.
	/// </summary>
	public void SpawnWaterDrop(int colliderArrayPosition, float lowVelocity, float highVelocity, float leftBound, float rightBound, float topBound, float bottomBound) {
		if (active && volume > 2) {
			Vector2[] colliderPoints = new Vector2[3] { myCollider.points[0], myCollider.points[1], myCollider.points[4] };
			Vector2 spawnPosition = colliderPoints [colliderArrayPosition];

			// A side flagged as blocked falls back to point 0, the center spawn.
			if((colliderArrayPosition == 1 && dontSpawnRight) || (colliderArrayPosition == 2 && dontSpawnLeft)) {
				spawnPosition = colliderPoints [0];
			}

			// Collider points are in local space, so they are converted before the world-unit
			// jitter is added.
			spawnPosition = transform.TransformPoint (spawnPosition);
			spawnPosition = new Vector2 (spawnPosition.x + Random.Range (leftBound, rightBound), spawnPosition.y + Random.Range (bottomBound, topBound));

			// The cast gives null when the factory returns nothing or a different type, and the
			// drop is then skipped.
			WaterDropBehavior newWaterDrop = ParticleFactory.GetParticle (spawnPosition, ParticleType.WATER) as WaterDropBehavior;

			if (newWaterDrop != null) {
				Rigidbody2D newWaterRigidbody = newWaterDrop.gameObject.GetComponent<Rigidbody2D> ();
				// Horizontal speed comes from the caller's range; the vertical push is a small
				// upward 0 to 0.2.
				Vector2 waterVelocity = new Vector2 (Random.Range (lowVelocity, highVelocity), Random.Range (0, 0.2f));
				newWaterRigidbody.velocity = waterVelocity;
			}
		}
	}

	/// <summary>
	/// Left drops start 0.05–0.2 to the left of point 4 and fly left at up to 5.
	/// </summary>
	public void SpawnWaterDropLeft() {
		int colliderArrayPosition = 2;
		float lowVelocity = -5;
		float highVelocity = 0;
		float leftBound = -0.2f;
		float rightBound = -0.05f;
		float topBound = 0.15f;
		float bottomBound = -0.08f;

		SpawnWaterDrop (colliderArrayPosition, lowVelocity, highVelocity, leftBound, rightBound, topBound, bottomBound);
	}

	/// <summary>
	/// Right drops start 0.01–0.2 to the right of point 1 and fly right at up to 5.
	/// </summary>
	public void SpawnWaterDropRight() {
		int colliderArrayPosition = 1;
		float lowVelocity = 0;
		float highVelocity = 5;
		float leftBound = 0.01f;
		float rightBound = 0.2f;
		float topBound = 0.15f;
		float bottomBound = -0.08f;
		SpawnWaterDrop (colliderArrayPosition, lowVelocity, highVelocity, leftBound, rightBound, topBound, bottomBound);
	}

	/// <summary>
	/// Center drops spread across the puddle's width, taken as the world x offsets of points 4 and
	/// 1 from the pivot, divided by 1.25. E.g. point 4 at x 8, point 1 at x 12 and a pivot at 10
	/// give bounds of -1.6 and 1.6.
	/// </summary>
	public void SpawnWaterDropCenter() {
		int colliderArrayPosition = 0;
		float lowVelocity = -0.5f;
		float highVelocity = .5f;
		Vector2 spawnPosition1 = myCollider.points [1];
		Vector2 spawnPosition2 = myCollider.points [4];
		spawnPosition2 = transform.TransformPoint (spawnPosition2);
		spawnPosition1 = transform.TransformPoint (spawnPosition1);
		float leftBound = spawnPosition2.x - transform.position.x;
		float rightBound = spawnPosition1.x - transform.position.x;
		leftBound /= 1.25f;
		rightBound /= 1.25f;
		float topBound = 0.05f;
		float bottomBound = 0.02f;

		SpawnWaterDrop (colliderArrayPosition, lowVelocity, highVelocity, leftBound, rightBound, topBound, bottomBound);
	}

	public void FindMyPlayer() {
		myPlayer = NetworkManagerBehavior.myLocalPlayer;
	}

	public void SynchronizeVolume() {
		// Only the server broadcasts and reschedules, every 3–4 s; on a client the first call ends
		// the chain.
		if (isServer) {
			stateUpdater.CallRpcPuddleStateUpdate (transform.localScale.y, volume);
			// Sync the volume every couple of seconds.
			Invoke ("SynchronizeVolume", Random.Range (3f, 4f));
		}
	}

	/// <summary>
	/// Retries every 0.5 s until the controller exists, then registers this puddle once.
	/// </summary>
	public void FindFloodController() {
		// Puddles are in the drainage system from the very beginning.
			if (GameControllerBehavior.floodSystemController != null) {
				GameControllerBehavior.floodSystemController.puddles.Add (this);
			} else {
				Invoke ("FindFloodController", 0.5f);
			}
	}

	void CheckForWaterEffects() {
		if (GameControllerBehavior.AIDM != null && GameControllerBehavior.floodSystemController != null) {
			// Cap on live water effects across the flood system: 6 per crew member, e.g. 24 with 4
			// crew.
			int maxWaterTraps = 6 * (NetworkManagerBehavior.crewMembers.Count);
			if (GameControllerBehavior.floodSystemController.spawnedWaterEffects.Count < maxWaterTraps) {
				// Water types 0, 4, 7, 8 and 10, and any value outside 0–10, spawn nothing.
				switch ((int)GameControllerBehavior.AIDM.currentWaterType) {
				case 0:
					break;
				case 1: 
					AtlanticWaterEffects ();
					break;
				case 2:
					ArcticWaterEffects ();
					break;
				case 3: 
					StormyWaterEffects ();
					break;
				case 4:
					break;
				case 5:
					BarnacleWaterEffects ();
					break;
				case 6:
					VolcanicWaterEffects ();
					break;
				case 7:
					break;
				case 8:
					break;
				case 9:
					PrehistoricWaterEffects ();
					break;
				case 10:
					break;
				}
			}
		}
	}

	/// <summary>
	/// After its countdown, picks a point inside the puddle and spawns a barnacle unless a console
	/// lies within 0.25. A rejected point is retried after a twentieth of the usual delay.
	/// </summary>
	void BarnacleWaterEffects() {
		// The countdown advances only on the server, and only while the puddle is taller than a
		// third of maxYScale.
		if (transform.localScale.y > maxYScale / 3 && isServer) { // Must have sufficient width
			if (barnacleTimer > 0) {
				barnacleTimer -= Time.deltaTime;
			} else { // Only spawn barnacles every so often.
				// Points 3 and 1 act as opposite corners: x is inset 0.5 from each side, and y
				// runs from 2 above the first corner to 1 below the second.
				Vector2 upperLeftColliderPoint = transform.TransformPoint (myCollider.points [3]);
				Vector2 bottomRightColliderPoint = transform.TransformPoint (myCollider.points [1]);
				float minSpawnPointX = upperLeftColliderPoint.x + 0.5f;
				float maxSpawnPointX = bottomRightColliderPoint.x - 0.5f;
				float minSpawnPointY = upperLeftColliderPoint.y + 2f;
				float maxSpawnPointY = bottomRightColliderPoint.y - 1f;
				// An inverted range collapses to its midpoint so Random.Range receives a single
				// value; e.g. corners at x 4.0 and 4.6 give 4.5 and 4.1, and both become 4.3.
				if (minSpawnPointX > maxSpawnPointX) {
					minSpawnPointX = (minSpawnPointX + maxSpawnPointX) / 2;
					maxSpawnPointX = minSpawnPointX;
				}
				if (minSpawnPointY > maxSpawnPointY) {
					minSpawnPointY = (minSpawnPointY + maxSpawnPointY) / 2;
					maxSpawnPointY = minSpawnPointY;
				}
				float barnacleSpawnPointX = Random.Range (minSpawnPointX, maxSpawnPointX);
				float barnacleSpawnPointY = Random.Range (minSpawnPointY, maxSpawnPointY);
				Vector2 barnacleSpawnPoint = new Vector2 (barnacleSpawnPointX, barnacleSpawnPointY);
				bool unsuitableSpawnPoint = false;
				possibleConsoles = Physics2D.OverlapCircleAll (barnacleSpawnPoint, 0.25f, consoleLayer);
				if (possibleConsoles.Length > 0) {
					unsuitableSpawnPoint = true;
				}

				if (!unsuitableSpawnPoint) {
					GameObject barnacleToSpawn = wallBarnaclePrefab;
					// In awakened mode, a roll at or under awakenedHazardChance swaps in the
					// fungus variant.
					if (GameSessionOptions.awakenedModeStatic && Random.Range(0f, 1f) <= GameControllerBehavior.AIDM.awakenedHazardChance) {
						barnacleToSpawn = wallFungusBarnaclePrefab;
					}
					GameObject newBarnacle = Instantiate (barnacleToSpawn, barnacleSpawnPoint, Quaternion.identity) as GameObject;
					NetworkServer.Spawn (newBarnacle);
					// A successful spawn waits the player-scaled delay; e.g. 5–10 s becomes
					// 3.75–7.5 s with 4 crew.
					barnacleTimer = Random.Range (ModTimeForPlayerCount (minTimeToBarnacle), ModTimeForPlayerCount (maxTimeToBarnacle));
				} else {
					// This is just a time that will increment its value after a puddle decreases in scale, to check if the puddle can spawn a barnacle.
					barnacleTimer = Random.Range (minTimeToBarnacle/20, maxTimeToBarnacle/20);
				}
			}
		}
	}

	/// <summary>
	/// Same countdown, placement and console test as the barnacle routine, spawning
	/// ghostSpawnPrefab or, on an awakened roll, moldBornPrefab.
	/// </summary>
	void StormyWaterEffects() {
		if (transform.localScale.y > maxYScale / 3 && isServer) { // Must have sufficient width
			if (ghostTimer > 0) {
				ghostTimer -= Time.deltaTime;
			} else { // Only spawn ghosts every so often.

				Vector2 upperLeftColliderPoint = transform.TransformPoint (myCollider.points [3]);
				Vector2 bottomRightColliderPoint = transform.TransformPoint (myCollider.points [1]);
				float minSpawnPointX = upperLeftColliderPoint.x + 0.5f;
				float maxSpawnPointX = bottomRightColliderPoint.x - 0.5f;
				float minSpawnPointY = upperLeftColliderPoint.y + 2f;
				float maxSpawnPointY = bottomRightColliderPoint.y - 1f;
				if (minSpawnPointX > maxSpawnPointX) {
					minSpawnPointX = (minSpawnPointX + maxSpawnPointX) / 2;
					maxSpawnPointX = minSpawnPointX;
				}
				if (minSpawnPointY > maxSpawnPointY) {
					minSpawnPointY = (minSpawnPointY + maxSpawnPointY) / 2;
					maxSpawnPointY = minSpawnPointY;
				}
				float ghostSpawnPointX = Random.Range (minSpawnPointX, maxSpawnPointX);
				float ghostSpawnPointY = Random.Range (minSpawnPointY, maxSpawnPointY);
				Vector2 ghostPosition = new Vector2 (ghostSpawnPointX, ghostSpawnPointY);

				// Check if there are consoles in the area.
				bool unsuitableSpawnPoint = false;
				possibleConsoles = Physics2D.OverlapCircleAll (ghostPosition, 0.25f, consoleLayer);
				if (possibleConsoles.Length > 0) {
					unsuitableSpawnPoint = true;
				}

				if (!unsuitableSpawnPoint) {
					GameObject ghostToSpawn = ghostSpawnPrefab;
					if (GameSessionOptions.awakenedModeStatic && Random.Range(0f, 1f) <= GameControllerBehavior.AIDM.awakenedHazardChance) {
						ghostToSpawn = moldBornPrefab;
					}
					GameObject newGhost = Instantiate (ghostToSpawn, ghostPosition, Quaternion.identity) as GameObject;
					NetworkServer.Spawn (newGhost);
					ghostTimer = Random.Range (ModTimeForPlayerCount(minTimeToGhost), ModTimeForPlayerCount(maxTimeToGhost));
				} else {
					// A console near the point retries after 0.5–1 s with the default 10–20 s
					// range.
					ghostTimer = Random.Range (minTimeToGhost/20, maxTimeToGhost/20);
				}
			}
		}
	}

	/// <summary>
	/// Instead of a free spawn, ices every door the trigger child reports touching, through
	/// ApplyBlockerToDoor. If any door is hit, the long scaled delay follows; if none is, the
	/// routine retries after a twentieth of it.
	/// </summary>
	void ArcticWaterEffects() {
		if (transform.localScale.y > maxYScale / 3 && isServer) {
			if (iceTimer > 0) {
				iceTimer -= Time.deltaTime;
			} else {
				bool wasFrozenShut = false;
				// Each of the four door slots needs both its hit flag and a door reference, and
				// several slots can be handled in one pass.
				if (myPuddleTrigger.hitLowerLeftDoor && myPuddleTrigger.lowerLeftDoor != null) {
					ApplyBlockerToDoor (myPuddleTrigger.lowerLeftDoor.GetComponent<DoorBehaviorScript>(), doorIcePrefab);
					wasFrozenShut = true;
				}
				if (myPuddleTrigger.hitLowerRightDoor && myPuddleTrigger.lowerRightDoor != null) {
					ApplyBlockerToDoor (myPuddleTrigger.lowerRightDoor.GetComponent<DoorBehaviorScript>(), doorIcePrefab);
					wasFrozenShut = true;
				}
				if (myPuddleTrigger.hitUpperLeftDoor && myPuddleTrigger.upperLeftDoor != null) {
					ApplyBlockerToDoor (myPuddleTrigger.upperLeftDoor.GetComponent<DoorBehaviorScript>(), doorIcePrefab);
					wasFrozenShut = true;
				}
				if (myPuddleTrigger.hitUpperRightDoor && myPuddleTrigger.upperRightDoor != null) {
					ApplyBlockerToDoor (myPuddleTrigger.upperRightDoor.GetComponent<DoorBehaviorScript>(), doorIcePrefab);
					wasFrozenShut = true;
				}

				if (wasFrozenShut) {
					iceTimer = Random.Range (ModTimeForPlayerCount(minTimeToIce), ModTimeForPlayerCount(maxTimeToIce));
				} else {
					iceTimer = Random.Range (minTimeToIce/20, maxTimeToIce/20);
				}
			}
		}
	}

	/// <summary>
	/// Runs two independent countdowns: vines on touched doors, as in the arctic routine, then a
	/// plant placed as in the barnacle routine.
	/// </summary>
	void PrehistoricWaterEffects() {
		if (transform.localScale.y > maxYScale / 3 && isServer) {
			if (vineTimer > 0) {
				vineTimer -= Time.deltaTime;
			} else {
				bool wasBlocked = false;
				if (myPuddleTrigger.hitLowerLeftDoor && myPuddleTrigger.lowerLeftDoor != null) {
					ApplyBlockerToDoor (myPuddleTrigger.lowerLeftDoor.GetComponent<DoorBehaviorScript>(), doorVinePrefab);
					wasBlocked = true;
				}
				if (myPuddleTrigger.hitLowerRightDoor && myPuddleTrigger.lowerRightDoor != null) {
					ApplyBlockerToDoor (myPuddleTrigger.lowerRightDoor.GetComponent<DoorBehaviorScript>(), doorVinePrefab);
					wasBlocked = true;
				}
				if (myPuddleTrigger.hitUpperLeftDoor && myPuddleTrigger.upperLeftDoor != null) {
					ApplyBlockerToDoor (myPuddleTrigger.upperLeftDoor.GetComponent<DoorBehaviorScript>(), doorVinePrefab);
					wasBlocked = true;
				}
				if (myPuddleTrigger.hitUpperRightDoor && myPuddleTrigger.upperRightDoor != null) {
					ApplyBlockerToDoor (myPuddleTrigger.upperRightDoor.GetComponent<DoorBehaviorScript>(), doorVinePrefab);
					wasBlocked = true;
				}
				if (wasBlocked) {
					vineTimer = Random.Range (ModTimeForPlayerCount(minTimeToVines), ModTimeForPlayerCount(maxTimeToVines));
				} else {
					vineTimer = Random.Range (minTimeToVines/20, maxTimeToVines/20);
				}
			}
		}
		// Checked separately from the vine timer, so a plant can spawn in the same frame as vines.
		if (transform.localScale.y > maxYScale / 3 && isServer) { // Must have sufficient width
			if (plantTimer > 0) {
				plantTimer -= Time.deltaTime;
			} else { // Only spawn plants every so often.
				Vector2 upperLeftColliderPoint = transform.TransformPoint (myCollider.points [3]);
				Vector2 bottomRightColliderPoint = transform.TransformPoint (myCollider.points [1]);
				float minSpawnPointX = upperLeftColliderPoint.x + 0.5f;
				float maxSpawnPointX = bottomRightColliderPoint.x - 0.5f;
				float minSpawnPointY = upperLeftColliderPoint.y + 2f;
				float maxSpawnPointY = bottomRightColliderPoint.y - 1f;
				if (minSpawnPointX > maxSpawnPointX) {
					minSpawnPointX = (minSpawnPointX + maxSpawnPointX) / 2;
					maxSpawnPointX = minSpawnPointX;
				}
				if (minSpawnPointY > maxSpawnPointY) {
					minSpawnPointY = (minSpawnPointY + maxSpawnPointY) / 2;
					maxSpawnPointY = minSpawnPointY;
				}
				float plantSpawnPointX = Random.Range (minSpawnPointX, maxSpawnPointX);
				float plantSpawnPointY = Random.Range (minSpawnPointY, maxSpawnPointY);
				Vector2 plantSpawnPoint = new Vector2 (plantSpawnPointX, plantSpawnPointY);
				bool unsuitableSpawnPoint = false;
				possibleConsoles = Physics2D.OverlapCircleAll (plantSpawnPoint, 0.25f, consoleLayer);
				if (possibleConsoles.Length > 0) {
					unsuitableSpawnPoint = true;
				}

				if (!unsuitableSpawnPoint) {
					GameObject newPlant = Instantiate (plantPrefab, plantSpawnPoint, Quaternion.identity) as GameObject;
					NetworkServer.Spawn (newPlant);
					plantTimer = Random.Range (ModTimeForPlayerCount(minTimeToPlant), ModTimeForPlayerCount(maxTimeToPlant));
				} else {
					plantTimer = Random.Range (minTimeToPlant/20, maxTimeToPlant/20);
				}
			}
		}
	}

	/// <summary>
	/// A free door gets a new blocker, linked through BlockDoor before NetworkServer.Spawn. A door
	/// that is already blocked instead adds 1 health to its existing blocker, whichever prefab was
	/// passed.
	/// </summary>
	void ApplyBlockerToDoor(DoorBehaviorScript doorScript, GameObject blockerPrefab) {
		if (doorScript.currentDoorBlocker == null) {
			GameObject newVineBlocker = Instantiate (blockerPrefab, doorScript.transform.position, Quaternion.identity) as GameObject;
			newVineBlocker.GetComponent<DoorBlockerBehavior> ().BlockDoor (doorScript);
			NetworkServer.Spawn (newVineBlocker);
		} else {
			InteriorEnemyDamageController currentBlockerDamageController = doorScript.currentDoorBlocker.GetComponent<InteriorEnemyDamageController> ();
			if (currentBlockerDamageController != null) {
				// Health rises by one only while below 3, so repeated passes stop at 3; e.g. 1
				// becomes 2, then 3.
				if (currentBlockerDamageController.health < 3) {
					currentBlockerDamageController.Networkhealth = currentBlockerDamageController.health + 1;
				}
			} else {
				Debug.LogError ("Puddle failed to get damage controller component on door blocker.");
			}
		}

	}
	/// <summary>
	/// Algae spawner with the same timer, bounds, console test and retry rule as the barnacle
	/// routine, but no awakened variant.
	/// </summary>
	void AtlanticWaterEffects() {
		if (transform.localScale.y > maxYScale / 3 && isServer) { // Must have sufficient width
			if (algaeTimer > 0) {
				algaeTimer -= Time.deltaTime;
			} else { // Only spawn algae every so often.
				Vector2 upperLeftColliderPoint = transform.TransformPoint (myCollider.points [3]);
				Vector2 bottomRightColliderPoint = transform.TransformPoint (myCollider.points [1]);
				float minSpawnPointX = upperLeftColliderPoint.x + 0.5f;
				float maxSpawnPointX = bottomRightColliderPoint.x - 0.5f;
				float minSpawnPointY = upperLeftColliderPoint.y + 2f;
				float maxSpawnPointY = bottomRightColliderPoint.y - 1f;
				if (minSpawnPointX > maxSpawnPointX) {
					minSpawnPointX = (minSpawnPointX + maxSpawnPointX) / 2;
					maxSpawnPointX = minSpawnPointX;
				}
				if (minSpawnPointY > maxSpawnPointY) {
					minSpawnPointY = (minSpawnPointY + maxSpawnPointY) / 2;
					maxSpawnPointY = minSpawnPointY;
				}
				float algaeSpawnPointX = Random.Range (minSpawnPointX, maxSpawnPointX);
				float algaeSpawnPointY = Random.Range (minSpawnPointY, maxSpawnPointY);
				Vector2 algaeSpawnPoint = new Vector2 (algaeSpawnPointX, algaeSpawnPointY);
				bool unsuitableSpawnPoint = false;
				possibleConsoles = Physics2D.OverlapCircleAll (algaeSpawnPoint, 0.25f, consoleLayer);
				if (possibleConsoles.Length > 0) {
					unsuitableSpawnPoint = true;
				}

				if (!unsuitableSpawnPoint) {
					GameObject newAlgae = Instantiate (algaePrefab, algaeSpawnPoint, Quaternion.identity) as GameObject;
					NetworkServer.Spawn (newAlgae);
					algaeTimer = Random.Range (ModTimeForPlayerCount(minTimeToAlgae), ModTimeForPlayerCount(maxTimeToAlgae));
				} else {
					algaeTimer = Random.Range (minTimeToAlgae/20, maxTimeToAlgae/20);
				}
			}
		}
	}

	/// <summary>
	/// Boiling-water spawner: it starts counting once y passes a quarter of maxYScale and places
	/// its prefab without the console overlap test the other spawners use.
	/// </summary>
	void VolcanicWaterEffects() {
		if (transform.localScale.y > maxYScale / 4 && isServer) { // Must have sufficient width
			if (boilingWaterTimer > 0) {
				boilingWaterTimer -= Time.deltaTime;
			} else { // Only spawn boiling water every so often.
				Vector2 upperLeftColliderPoint = transform.TransformPoint (myCollider.points [3]);
				Vector2 bottomRightColliderPoint = transform.TransformPoint (myCollider.points [1]);
				float minSpawnPointX = upperLeftColliderPoint.x + 0.5f;
				float maxSpawnPointX = bottomRightColliderPoint.x - 0.5f;
				float minSpawnPointY = upperLeftColliderPoint.y + 2f;
				float maxSpawnPointY = bottomRightColliderPoint.y - 1f;
				if (minSpawnPointX > maxSpawnPointX) {
					minSpawnPointX = (minSpawnPointX + maxSpawnPointX) / 2;
					maxSpawnPointX = minSpawnPointX;
				}
				if (minSpawnPointY > maxSpawnPointY) {
					minSpawnPointY = (minSpawnPointY + maxSpawnPointY) / 2;
					maxSpawnPointY = minSpawnPointY;
				}
				float boilingWaterSpawnPointX = Random.Range (minSpawnPointX, maxSpawnPointX);
				float boilingWaterSpawnPointY = Random.Range (minSpawnPointY, maxSpawnPointY);
				Vector2 boilingWaterSpawnPoint = new Vector2 (boilingWaterSpawnPointX, boilingWaterSpawnPointY);
				bool unsuitableSpawnPoint = false;

				if (!unsuitableSpawnPoint) {
					GameObject newBoilingWater = Instantiate (boilingWaterPrefab, boilingWaterSpawnPoint, Quaternion.identity) as GameObject;
					NetworkServer.Spawn (newBoilingWater);
					boilingWaterTimer = Random.Range (ModTimeForPlayerCount(minTimeToBoil), ModTimeForPlayerCount(maxTimeToBoil));
				} else {
					boilingWaterTimer = Random.Range (minTimeToAlgae/20, maxTimeToAlgae/20);
				}
			}
		}
	}

	/// <summary>
	/// Scales a base delay by 3 / crew count, so three crew leave it unchanged; 10 s becomes 30 s
	/// with 1 crew and 5 s with 6.
	/// </summary>
	float ModTimeForPlayerCount(float origTime) {
		float playerCount = NetworkManagerBehavior.crewMembers.Count;
		origTime *= 3;
		origTime /= playerCount;
		return origTime;
	}
}
