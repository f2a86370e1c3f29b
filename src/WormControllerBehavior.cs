/*
 * Spawns a worm near the submarine on the server and carries its health across despawns. While
 * spawning is allowed and no worm exists, Update places one spawnDistance away from the submarine
 * in a random direction. DestroyWorm removes the worm, remembers its health and re-enables
 * spawning after respawnTime, so the next worm starts at that health. WormDied instead zeroes the
 * stored health and destroys this controller's own object, unless DestroyWorm has run since the
 * last spawn.
 */
using UnityEngine;
using UnityEngine.Networking;

public class WormControllerBehavior : NetworkBehaviour
{
	[Header("Needs To Be Rigged")]
	public GameObject wormPrefab;

	[Header("Control Options")]
	public float spawnDistance = 30f;
	public float respawnTime = 5f;

	public int maxWormHealth = 100;
	/// <summary>
	/// Gives the live worm's health if a worm exists, else the stored health, else maxWormHealth
	/// when nothing has been stored yet.
	/// </summary>
	public int currentWormHealth
	{
		get
		{
			if (myWormHealth != null)
			{
				return myWormHealth.health;
			}
			if (wormHealth != -1)
			{
				return wormHealth;
			}
			return maxWormHealth;
		}
	}

	protected GameObject myWorm;
	protected ExteriorEnemyHealth myWormHealth;
	/// <summary>
	/// The value -1 means no health has been stored yet.
	/// </summary>
	protected int wormHealth = -1;
	protected bool wormSpawned;
	protected bool canSpawnWorm = true;
	protected bool recentlyDeletedWorm;

	private void Update()
	{
		if (isServer && canSpawnWorm && !wormSpawned)
		{
			GameObject submarine = GameControllerBehavior.submarine;
			if (submarine == null)
			{
				Debug.LogError("submarine was null when running WormControllerBehavior.Update()");
				return;
			}
			float angle = Random.Range(0f, 360f) * Mathf.Deg2Rad;
			Vector2 direction = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
			// An angle of 90° with spawnDistance 30 puts the worm 30 units directly above the
			// submarine.
			CreateWorm((Vector2)submarine.transform.position + direction * spawnDistance);
		}
	}

	public virtual void CreateWorm(Vector2 position)
	{
		if (NetworkManagerBehavior.myPlayerNetworking.isServer)
		{
			wormSpawned = true;
			canSpawnWorm = false;
			myWorm = Instantiate(wormPrefab, position, Quaternion.identity);
			WormBehavior myWormScript = myWorm.GetComponent<WormBehavior>();
			myWormScript.myWormController = this;
			NetworkServer.Spawn(myWorm);
			recentlyDeletedWorm = false;
			myWormHealth = myWorm.GetComponent<ExteriorEnemyHealth>();
			// A worm spawned after a despawn gets the stored health; the first worm instead sets
			// maxWormHealth from its own starting health.
			if (wormHealth != -1)
			{
				myWormHealth.Networkhealth = wormHealth;
			}
			else
			{
				maxWormHealth = myWormHealth.health;
			}
		}
	}

	public void DestroyWorm(GameObject worm, int health)
	{
		wormHealth = health;
		// While this flag is set, WormDied returns early; CreateWorm clears it on the next spawn.
		recentlyDeletedWorm = true;
		wormSpawned = false;
		myWormHealth = null;
		myWorm = null;
		NetworkServer.Destroy(worm);
		// AllowWormSpawn sets canSpawnWorm again, and Update spawns a new worm on the next server
		// frame.
		Invoke("AllowWormSpawn", respawnTime);
	}

	public void WormDied()
	{
		if (recentlyDeletedWorm)
		{
			return;
		}
		wormHealth = 0;
		wormSpawned = false;
		myWormHealth = null;
		myWorm = null;
		NetworkServer.Destroy(gameObject);
	}

	private void AllowWormSpawn()
	{
		canSpawnWorm = true;
	}
}
