/*
 * Handles an exterior enemy's death explosion and its touch damage. When a submarine exists,
 * Explode spawns the explosion prefab and any follow-up enemies through myEnemyNetworking. It then
 * hits the shields according to distance and pushes the sub away with a force that weakens with
 * distance. With no submarine, it only requests this enemy's destruction. Touch damage goes
 * through myHealthScript on the server.
 */
using UnityEngine.Networking;
using UnityEngine;

    public partial class ExteriorEnemyExplodeBehavior : MonoBehaviour
    {
        [Header("Adjustable Settings")]
        public float explosionForceScalar;
        public ExteriorEnemyNetworking myEnemyNetworking;
        public ExteriorEnemyHealth myHealthScript;
        /// <summary>
        /// These are distance bands from the sub: within distanceForBreak costs maxDamge, within
        /// distanceForDent costs minDamge, and anything farther costs nothing. With 5 and 10, an
        /// enemy 3 units away costs 60, one 7 away costs 20, and one 12 away costs nothing.
        /// </summary>
        public float distanceForDent = 10f;
        public float distanceForBreak = 5f;
        [Range(0, 240)]
        public int minDamge = 20;
        [Range(0, 240)]
        public int maxDamge = 60;
        public bool randomSpawnEnemyOnDeath = true;
        public float randomEnemyChance = 0.5f;
        public bool touchDamage = true;
        public int numberOfEnemiesToSpawn = 1;
        public GameObject explosionPrefab;
        public GameObject enemyToSpawnOnDeath;
        public GameObject rareEnemyToSpawnOnDeath;
        public GameObject spawnObject;

        void Start()
        {
            // Without a rigged spawnObject, spawned enemies appear at this enemy's own position.
            if (spawnObject == null)
            {
                spawnObject = gameObject;
            }
        }

        void OnCollisionEnter2D(Collision2D col)
        {
            // Only the server applies touch damage, which is 10 at the first contact point of any
            // collision.
            if (myEnemyNetworking.isServer && touchDamage)
            {
                myHealthScript.ApplyDamage(10, true, col.contacts[0].point, gameObject, false);
            }
        }

    public void Explode()
    {
        if (GameControllerBehavior.submarine != null)
        {
            if (explosionPrefab != null)
            {
                // The explosion is spawned only when its prefab carries a NetworkIdentity, and
                // only on the server.
                if (explosionPrefab.GetComponentInChildren<NetworkIdentity>() != null)
                {
                    if (myEnemyNetworking.isServer)
                        myEnemyNetworking.CreateObject(explosionPrefab, transform.position);
                }
                else
                {
                    Debug.LogError("GameObject explosionPrefab had no NetworkIdentity component when running Explode() for " + myHealthScript.gameObject);
                }
            }
            if (enemyToSpawnOnDeath != null)
            {
                if (randomSpawnEnemyOnDeath)
                {
                    // With randomEnemyChance 0.5, a roll of 0.3 spawns numberOfEnemiesToSpawn
                    // normal enemies, 0.95 spawns one rare enemy, and 0.7 spawns nothing. The rare
                    // enemy needs a roll above the chance and at least 0.9. CreateObject does
                    // nothing on clients.
                    float randomInt = Random.Range(0f, 1f);
                    if (randomInt <= randomEnemyChance)
                    {
                        for (int loopCounter = 0; loopCounter < numberOfEnemiesToSpawn; loopCounter++)
                        {
                            myEnemyNetworking.CreateObject(enemyToSpawnOnDeath, spawnObject.transform.position);
                            Debug.Log("Spawned Enemy");
                        }

                    }
                    else if (randomInt >= 0.9f)
                    {
                        myEnemyNetworking.CreateObject(rareEnemyToSpawnOnDeath, spawnObject.transform.position);
                    }
                }
                else
                {
                    myEnemyNetworking.CreateObject(enemyToSpawnOnDeath, spawnObject.transform.position);
                }
            }
            float distanceApartFromSub = Vector2.Distance(transform.position, GameControllerBehavior.submarine.transform.position);
            if (distanceApartFromSub <= distanceForBreak)
            {
                GameControllerBehavior.shieldBehavior.HitShields(maxDamge);
            }
            else if (distanceApartFromSub <= distanceForDent)
            {
                GameControllerBehavior.shieldBehavior.HitShields(minDamge);
            }

            // Each axis gets distanceForBreak divided by the signed offset to the sub, scaled and
            // clamped to plus or minus explosionForceScalar. With 5 and a scalar of 10, a sub 50
            // units to the right gets 1, and one 2 units right gets 25, clamped to 10.
            float xScalar = distanceForBreak / (GameControllerBehavior.submarine.transform.position.x - transform.position.x);
            float yScalar = distanceForBreak / (GameControllerBehavior.submarine.transform.position.y - transform.position.y);

            xScalar *= explosionForceScalar;
            yScalar *= explosionForceScalar;

            xScalar = Mathf.Clamp(xScalar, -explosionForceScalar, explosionForceScalar);
            yScalar = Mathf.Clamp(yScalar, -explosionForceScalar, explosionForceScalar);

            Vector2 explosionVector = new Vector2(xScalar, yScalar);
                NetworkManagerBehavior.myPlayerNetworking.CallRpcAddForceToSub(explosionVector);
        }
        else
        {
            // With no submarine present, the enemy is only asked to be destroyed, without
            // exploding.
            NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestDestroyObject(myEnemyNetworking.gameObject);
        }
    }

    public void InstantDeath()
    {
        myHealthScript.Networkhealth = 0;
    }
}
