/*
 * Holds a networked spawner idle until a shop case reports it was broken, and only then lets it
 * spawn. A check every 2.3 seconds keeps spawning on while any live TikiPerson enemy exists. The
 * check stops rescheduling itself once it finds none.
 */
using System;
using UnityEngine;

public class BoulderSpawnerBehavior : MonoBehaviour
{
	public NetworkedObjectSpawner spawner;


	// Use this for initialization
	void Start()
	{
		spawner.dontSpawn = true;
		ShopCaseBehavior.OnShopBroken += StartSpawning;
		Invoke("CheckStopSpawning", 2.3f);
	}


	private void OnDestroy()
	{
		// Unsubscribing from the static event keeps a destroyed instance from being called, and
		// CancelInvoke stops a pending check.
		ShopCaseBehavior.OnShopBroken -= StartSpawning;
		CancelInvoke();
	}


	void StartSpawning()
	{
		spawner.dontSpawn = false;
	}


	void CheckStopSpawning()
	{
		InteriorEnemyDamageController[] tikiDudes = FindObjectsOfType<InteriorEnemyDamageController>();
		bool stopSpawning = true;

		foreach(InteriorEnemyDamageController cont in tikiDudes)
		{
			// Tiki Guys Only
			if (cont.gameObject.name.Contains("TikiPerson") && !cont.gameObject.name.Contains("Ragdoll"))
			{
				stopSpawning = false;
			}
		}

		if (stopSpawning)
		{
			spawner.dontSpawn = true;
		} else
		{
			Invoke("CheckStopSpawning", 2.3f);
		}

	}
}
