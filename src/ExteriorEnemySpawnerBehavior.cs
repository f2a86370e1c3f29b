/*
 * Spawn creates an enemy at a spawn point through the enemy's networking component. If no spawn
 * point is set, Start falls back to this object.
 */
using UnityEngine;

public partial class ExteriorEnemySpawnerBehavior : MonoBehaviour 
{
    public GameObject enemyToSpawnOnDeath;
    public GameObject rareEnemyToSpawnOnDeath;
    public GameObject spawnObject;
    [Header("Adjustable Settings")]
    public bool randomSpawnEnemyOnDeath = true;
    public float randomEnemyChance = 1;

    public ExteriorEnemyNetworking myEnemyNetworking;
    public ExteriorEnemyHealth myHealthScript;

	// Use this for initialization
	void Start () 
	{
		if (spawnObject == null) 
		{
			spawnObject = this.gameObject;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	public void Spawn()
	{		
		if (enemyToSpawnOnDeath != null) 
		{
			if (randomSpawnEnemyOnDeath) 
			{
				// The roll is in 0..1. A roll at or below randomEnemyChance spawns the normal
				// enemy; otherwise a roll of .95 or more spawns the rare one, and anything else
				// spawns nothing. For example, with a chance of .5 and a roll of .97, the rare
				// enemy is made.
				float chance = Random.Range (0f, 1f);
				if (chance <= randomEnemyChance) 
				{					
					myEnemyNetworking.CreateObject (enemyToSpawnOnDeath, spawnObject.transform.position);
                    Debug.Log("Spawned Enemy");
                }
                else if (chance >= .95f)
                {
                    myEnemyNetworking.CreateObject (rareEnemyToSpawnOnDeath, spawnObject.transform.position);
                }
			} 
			else 
			{
				myEnemyNetworking.CreateObject (enemyToSpawnOnDeath, spawnObject.transform.position);
			}
		}
	}
}
