/*
 * Drives a networked cannon that turns toward the submarine every frame and fires periodically. On
 * the server, OnStartServer starts SpawnEnemies, which waits timeBeforeFirstShot seconds and then,
 * every timeBetweenShots seconds, sends RpcRunAnimation while spawnedBoss is false. Each client
 * plays the Fire trigger, and the server also schedules SpawnEnemy 1.5 seconds later. SpawnEnemy
 * launches the boss projectile and sets spawnedBoss, which blocks further shots until fewer
 * GigerBossBehavior objects exist than maxSimultaneousInteriorEnemies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;


public partial class MechCannonBehavior : NetworkBehaviour {

	public Animator myAnimator;
	[Header("Control Options")]
	public float timeBetweenShots;
	public float rotateRate;
	public float pushForce;
	public float timeBeforeFirstShot = 3;
	public int maxSimultaneousInteriorEnemies = 2;

	private bool spawnedBoss;
	public GameObject rotatingCannon;
	public GameObject endpoint;
	public GameObject bossProjectile;
	public GameObject[] enemies;
	private GameObject mostRecentBossProjectile;
	private List<GameObject> spawnedEnemies;

	// Use this for initialization
	void Awake () {
		// Created in Awake so that OnDestroy can always clear it, even on clients where nothing is
		// ever added.
		spawnedEnemies = new List<GameObject> ();
	}

	// Use this for initialization
	public override void OnStartServer () {
		base.OnStartServer ();

		StartCoroutine (SpawnEnemies ());
	}


	void OnDestroy () {
		// Stopping the coroutine and the pending Invoke keeps a delayed SpawnEnemy from running
		// after the cannon is gone.
		StopAllCoroutines ();
		CancelInvoke ();
		spawnedEnemies.Clear ();
	}
	
	// Update is called once per frame
	void Update () {
		AimAtSub ();
	}

	IEnumerator SpawnEnemies () {
		
		// wait a bit before the first shot
		yield return new WaitForSeconds (timeBeforeFirstShot);

		while (true) {

			GigerBossBehavior [] potentialInteriorBosses = FindObjectsOfType<GigerBossBehavior> ();

			if (potentialInteriorBosses != null) {
				// Re-arms the cannon only while under the limit: with a limit of 2 and one boss
				// present, 1 < 2 clears spawnedBoss and the next pass fires.
				if (potentialInteriorBosses.Length < maxSimultaneousInteriorEnemies) {
					spawnedBoss = false;
				}
			}

			if (!spawnedBoss) {
				// Only the server runs this loop, so the RPC both animates every client and,
				// through its isServer branch, schedules the actual spawn.
				RpcRunAnimation ();
			}
			
			yield return new WaitForSeconds (timeBetweenShots);
		}
	}

	void SpawnEnemy () {
		if (isServer) {
			if (!spawnedBoss) {
				GameObject instance = Instantiate (bossProjectile, endpoint.transform.position, Quaternion.identity);
				Rigidbody2D rb = instance.GetComponent<Rigidbody2D> ();
				if (rb != null) {
					// The direction from the cannon pivot to the muzzle is normalized, so the
					// launch force along the barrel equals pushForce whatever the barrel length.
					rb.AddForceAtPosition (pushForce * (endpoint.transform.position - rotatingCannon.transform.position).normalized, instance.transform.position);
				}
				NetworkServer.Spawn (instance);
				mostRecentBossProjectile = instance;
				spawnedBoss = true;
			} else {
				// The integer overload excludes the upper bound, so the index stays within 0 to
				// enemies.Length - 1.
				int enemyToSpawn = Random.Range (0, enemies.Length);
				GameObject instance = Instantiate (enemies [enemyToSpawn], endpoint.transform.position, Quaternion.identity);
				Rigidbody2D rb = instance.GetComponent<Rigidbody2D> ();
				if (rb != null) {
					rb.AddForceAtPosition (pushForce * (endpoint.transform.position - rotatingCannon.transform.position).normalized, instance.transform.position);
				}
				NetworkServer.Spawn (instance);
				spawnedEnemies.Add (instance);
			}
		}
	}

	[ClientRpc]
	void RpcRunAnimation () {
		if (myAnimator != null) {
			myAnimator.SetTrigger ("Fire");
		} else {
			Debug.LogError ("Animator myAnimator was null when running MechCannonBehavior.RpcRunAnimation()");
		}
		if (isServer) {
			// The 1.5 second delay lets the Fire animation play before the object appears; the
			// spawn is server-only because NetworkServer.Spawn must run there.
			Invoke ("SpawnEnemy", 1.5f);
		}
	}

	void AimAtSub () {
		GameObject sub = GameControllerBehavior.submarine;
		if (sub != null) {
			Vector3 cannonToEndpoint = endpoint.transform.position - rotatingCannon.transform.position;
			Vector3 cannonToSub = sub.transform.position - rotatingCannon.transform.position;
			// Vector2.Angle is unsigned (0 to 180), so the cross product's z sign supplies the
			// turn direction: sub 30 degrees counterclockwise gives +30.
			float angle = Vector2.Angle (cannonToEndpoint, cannonToSub);
			float sign = Mathf.Sign (Vector3.Cross (cannonToEndpoint, cannonToSub).z);
			// Turning by only 1/rotateRate of the gap each frame eases the barrel in: 30 degrees
			// with rotateRate 10 turns 3 degrees now, then 2.7, and so on.
			rotatingCannon.transform.Rotate (0, 0, (angle * sign) / rotateRate);
		}
	}
}
