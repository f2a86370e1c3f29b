/*
 * Dynamite blast that deals damage once, on its first Update, then shakes the interior camera and
 * scatters smoke particles. It destroys itself after lifetime seconds. Each machine applies damage
 * only to what it is responsible for: the local player on its own machine, NPC players on the
 * server, and interactable tags on every machine. Custom games with safe dynamite turned on spare
 * players and NPCs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class dynamiteExplosionBehavior : MonoBehaviour
{
    public GameObject smokeParticle;
    public GameObject myPlayer;
    public float damageRadius = 1.5f;
    public float pushBackRadius = 2f;
    public float lifetime = 1f;
    public int enemyDamage = 25;
    public int playerDamage = 7;
    public bool isMyPlayer;
    public int minParticles = 15; 
    public int maxParticles = 30;

    private bool exploded = false;
    /// <summary>
    /// Records the local player once it has been damaged, so a second collider on the same body
    /// cannot hurt it twice. Other targets are not added to this set.
    /// </summary>
    private HashSet<IDamageable> allDamaged = new HashSet<IDamageable>();
    private HashSet<string> interactableSet = new HashSet<string>() { "InteriorEnemy", "InteractableWall", "InteractableGround", "Ground", "Wall", "GroundAngle" };
    // Use this for initialization
    void Start()
    {
        Invoke("DestroySelf", lifetime);
    }

    private void OnDisable()
    {
        // Stops the pending self-destroy and any coroutines when the object is disabled.
        CancelInvoke();
        StopAllCoroutines();
    }

    // Update is called once per frame
    void Update()
    {
        if (!exploded)
        {

            // The exploded flag makes the blast run on one frame only, even though Update keeps
            // being called until the object is destroyed.
            exploded = true;

            bool isSafe = false;
            // Safe mode needs session options to exist and both safeDynamite and customGame to be
            // set.
            if(GameControllerBehavior.gameSessionOptions != null && GameControllerBehavior.gameSessionOptions.safeDynamite && GameControllerBehavior.gameSessionOptions.customGame)
            {
                isSafe = true;
            }

            Collider2D[] allColls = Physics2D.OverlapCircleAll(transform.position, damageRadius);
            

            foreach (Collider2D col in allColls)
            {
                IDamageable damageScript = col.GetComponent<IDamageable>();
                if (damageScript != null && !allDamaged.Contains(damageScript))
                {
                    if ( col.tag == "Player" )
                    {
                        // Each client damages only its own local player, so a player is not
                        // damaged by other machines' copies of the blast.
                        if(!isSafe && col.gameObject == NetworkManagerBehavior.myLocalPlayer)
                        {
                            damageScript.ApplyDamage(playerDamage, true, transform.position, this.gameObject, false);
                            allDamaged.Add(damageScript);
                        }

                    } else if (NetworkManagerBehavior.myPlayerNetworking.isServer && col.tag == "NPCPlayer")
                    {
                        if (!isSafe && NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer)
                        {
                            damageScript.ApplyDamage(playerDamage, true, transform.position, this.gameObject, false);
                        }

                    } else if ( interactableSet.Contains(col.tag) )
                    {
                        // isMyPlayer is passed through, so the damaged script can tell whether
                        // this machine's player set off the blast.
                        damageScript.ApplyDamage(enemyDamage, isMyPlayer, transform.position, this.gameObject, false);
                    }
                }
            }

            GameControllerBehavior.interiorCameraFollower.ShakeGentle();
            CreateSmoke();
        }
    }

    void CreateSmoke()
    {
        // Chooses a particle count from minParticles up to maxParticles. For example, with 15 and
        // 30 and a random value of 0.5, it gives floor(22.5) = 22.
        int numBubbles = (int)Mathf.Floor(minParticles + UnityEngine.Random.value * (maxParticles - minParticles));
        for(int i = 0; i < numBubbles; i++)
        {
            //Create random bubble somewhat close to center
            float theta = UnityEngine.Random.value * Mathf.PI * 2;
            // The radius is uniform along the line rather than over the area, so smoke gathers
            // toward the blast centre.
            float radius = UnityEngine.Random.value * damageRadius;
            float spawnX = transform.position.x + radius * Mathf.Cos(theta);
            float spawnY = transform.position.y + radius * Mathf.Sin(theta);

            //Create random velocity
            float randDirX = -1f + UnityEngine.Random.value * 2;
            // Each part of the push direction falls in [-1, 1], and it is not normalized, so some
            // particles get a stronger push than others.
            float randDirY = -1f + UnityEngine.Random.value * 2;
            Vector2 randomDirection = new Vector2(randDirX, randDirY);

            //Create object instance
            GameObject particle = Instantiate(smokeParticle, new Vector3(spawnX, spawnY), transform.rotation);
            FlintlockSmokeParticleBehavior particleScript = particle.GetComponent<FlintlockSmokeParticleBehavior>();
            particleScript.AddForceDirection(randomDirection);
        }
    }

    void DestroySelf()
    {
        Destroy(this.gameObject);
    }
}
