/*
 * Holds a networked enemy's health and handles what happens when it drops. ApplyDamage ignores
 * repeat hits from the same source within 0.5 s and aggroes the enemy. It then lowers health
 * directly on the server or asks the server by command, and accepted hits also spawn gore and add
 * hit-stop time. Health is a SyncVar, so Update on every machine spots a drop by comparing with
 * healthPrevious, turns the sprites red and records the hit size. On the server, Update then calls
 * Die, which spawns a ragdoll and loot, hides the body and destroys it shortly after. The HitStop
 * coroutine freezes animation and shakes the body while hitStopTimer runs down, and
 * OnSerialize/OnDeserialize carry health under dirty bit 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Runtime.InteropServices;
using UnityEngine.Networking;
using Random = UnityEngine.Random;

public partial class InteriorEnemyDamageController : NetworkBehaviour, IDamageable
{
    /// <summary>
    /// Must be written through Networkhealth on the server; a plain assignment skips the dirty bit
    /// and is never sent to clients.
    /// </summary>
    [SyncVar]
    public Int32 health = 5;
    public bool deleteOnDie = true;
    /// <summary>
    /// Last frame's health, so Update can measure each drop.
    /// </summary>
    private Int32 healthPrevious = 5;
    /// <summary>
    /// Captured in OnStartClient; it scales both the ragdoll's push force and the ragdoll's health.
    /// </summary>
    private Int32 initialHealth = 1;
    private Int32 lastHitDamage = 1;
    public bool canGetKnockedBack;
    public bool useLocalScaleForRagdoll = true;
    private float ragdollPushForceMultiplier = 0.175f;
    public bool canHit = true;
    public bool dead;
    public bool randomLoot;
    public bool ignoreRagdollRotation;
    private SpriteRenderer[] mySprite;
    private SpriteRenderer sampleSprite;
    public AudioSource pain;
    public InteriorEnemyWalkerBehavior myWalkerBehavior;
    public InteriorEnemySwimBehavior mySwimBehavior;
    public Transform lootSpawnPoint;
    public bool lootDropper;
    private int randomLootInt;
    public NetworkInstanceId enemyNetID;
    public Color myColor;
    private Animator myAnimator;
    private float origAnimatorSpeed = 1f;
    /// <summary>
    /// Seconds of hit-stop remaining; hits add to it and HitStop caps it at 0.4.
    /// </summary>
    private float hitStopTimer;
    /// <summary>
    /// Sources that hit within their timer window; ApplyDamage rejects them unless overrideCanHit
    /// is set.
    /// </summary>
    private HashSet<DamageSource> damageSources = new HashSet<DamageSource>();
    public Vector3 mySize;
    public GameObject[] loot;
    private GameObject chosenLoot;
    private Vector3 randomPos;
    public GameObject ragDoll;
    public GameObject objectForRagDollScale;
    private GameObject myRagDoll;
    private Vector3 lastPosWhenDamageWasTaken;
    private Vector2 lastDamagePoint;

    protected partial class DamageSource
    {
        /// <summary>
        /// Seconds before this source may deal damage again; UpdateDamageSources counts it down.
        /// </summary>
        public float timer = 0.5f;
        public GameObject damageSource;
        public DamageSource(GameObject newDamageSource, float newTimer)
        {
            damageSource = newDamageSource;
            timer = newTimer;
        }
    }

    public void Start()
    {
        mySize = transform.localScale;
        mySprite = GetComponentsInChildren<SpriteRenderer>();

        // The first sprite's color becomes the color that ReturnToNormalColor restores and whose
        // alpha TurnRed keeps.
        sampleSprite = GetComponentInChildren<SpriteRenderer>();

        if (sampleSprite == null)
        {
            sampleSprite = GetComponentInParent<SpriteRenderer>();
        }

        if (sampleSprite != null)
        {
            myColor = sampleSprite.color;
        }

        // Horizontal jitter in [-1, 1] used to spread non-random loot drops.
        randomPos = new Vector3(Random.Range(-1f, 1f), 0, 0);

        NetworkIdentity identity = GetComponent<NetworkIdentity>();

        // The NetworkIdentity may sit on a parent object when this controller is on a child.
        if (identity == null)
        {
            identity = GetComponentInParent<NetworkIdentity>();
        }

        if (identity != null)
        {
            enemyNetID = identity.netId;
        }

        // Aligning with current health stops Update from reading any change made before Start as a
        // hit.
        healthPrevious = health;
        myAnimator = GetComponentInChildren<Animator>();

        if (myAnimator != null)
        {
            origAnimatorSpeed = myAnimator.speed;
        }

        if (randomLoot)
        {
            // The random drop is fixed once at Start; loot must hold at least one entry when
            // randomLoot is set.
            randomLootInt = UnityEngine.Random.Range(0, loot.Length);
            chosenLoot = loot[randomLootInt];
        }
    }

    public void OnEnable()
    {
        // Resetting these means a hit-stop before any real hit pins the enemy where it currently
        // stands.
        lastPosWhenDamageWasTaken = transform.position;
        lastDamagePoint = transform.position;
        // Restarted on every enable because OnDisable stops all coroutines.
        StartCoroutine(HitStop());
    }

    public void OnDisable()
    {
        CancelInvoke();
        StopAllCoroutines();
    }

    public override void OnStartServer()
    {
        base.OnStartServer();
        if (GameControllerBehavior.xpHandler != null)
        {
            // Health scales with loops on the server, e.g. 5 health and numLoops 2 gives 5 + 10 =
            // 15. The setter syncs this to clients.
            Networkhealth = health + (health * GameControllerBehavior.xpHandler.numLoops);
        }
    }

    public override void OnStartClient()
    {
        base.OnStartClient();
        initialHealth = health;
    }

    public void Update()
    {
        // The healthPrevious > 0 guard stops a corpse from flashing again. The hit size is the
        // drop, e.g. 10 to 4 records 6.
        if (health < healthPrevious && healthPrevious > 0)
        {
            TurnRed();
            lastHitDamage = healthPrevious - health;
        }
        healthPrevious = health;
        // dead is set on every machine so this runs once, but only the server actually kills the
        // enemy.
        if (health < 1 && !dead)
        {
            dead = true;
            if (isServer)
                Die();
        }

        // Update the Damage Sources
        UpdateDamageSources();
    }

    private void UpdateDamageSources()
    {
        // Expired entries are gathered first and removed afterwards, because removing from a
        // HashSet while iterating it throws.
        HashSet<DamageSource> sourcesToRemove = new HashSet<DamageSource>();

        foreach (DamageSource source in damageSources)
        {
            source.timer -= Time.deltaTime;

            if (source.timer <= 0)
            {
                sourcesToRemove.Add(source);
            }
        }

        foreach (DamageSource toRemove in sourcesToRemove)
        {
            damageSources.Remove(toRemove);
        }
    }

    /// <summary>
    /// All of its work is inside the isServer check, so calling it on a client does nothing.
    /// </summary>
    public void Die()
    {
        // Increment my kills in the GC
        if (isServer)
        {
            if (GameControllerBehavior.xpHandler != null)
            {
                GameControllerBehavior.xpHandler.AddEnemyKilled();
            }

            if (ragDoll != null)
            {
                // Ragdolls with a NetworkIdentity are spawned on the network; others are only
                // instantiated on the server's own scene.
                if (ragDoll.GetComponentInChildren<NetworkIdentity>() != null)
                {
                    ServerSpawnRagdoll();
                }
                else
                {
                    // The x scale is made positive so the ragdoll is never mirrored, e.g. -1.5
                    // becomes 1.5.
                    Vector3 radDollScale = Vector3.one;
                    if (objectForRagDollScale != null)
                        radDollScale = new Vector3(System.Math.Abs(objectForRagDollScale.transform.localScale.x),
                                                    objectForRagDollScale.transform.localScale.y,
                                                    objectForRagDollScale.transform.localScale.z);
                    else if (useLocalScaleForRagdoll)
                        radDollScale = new Vector3(System.Math.Abs(transform.localScale.x), transform.localScale.y,  transform.localScale.z);
                    else
                        radDollScale = new Vector3(System.Math.Abs(transform.lossyScale.x), transform.lossyScale.y, transform.lossyScale.z);
                    myRagDoll = (GameObject)Instantiate(ragDoll, transform.position, Quaternion.identity) as GameObject;
                    myRagDoll.transform.localScale = radDollScale;
                }
            }

            // Drop Loot if we're a Loot Dropper
            if (lootDropper)
            {
                if (randomLoot)
                {
                    if (chosenLoot.tag == "InteriorEnemy" && chosenLoot.GetComponent<InteriorEnemyWalkerBehavior>() != null)
                    {
                        // Set on the source object before instantiating, so the spawned copy
                        // starts as a floor walker.
                        chosenLoot.GetComponent<InteriorEnemyWalkerBehavior>().NetworkceilingWalker = false;
                    }

                    // Random loot appears at lootSpawnPoint if one is set, else at the enemy's
                    // position.
                    Vector3 lootSpawnPos = lootSpawnPoint == null ? transform.position : lootSpawnPoint.position;

                    GameObject lootToSpawn = (GameObject)Instantiate(chosenLoot, lootSpawnPos, Quaternion.identity) as GameObject;
                    NetworkServer.Spawn(lootToSpawn);
                    randomPos = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, 0);
                }
                else
                {
                    //spawns every loot object in the array at a random offset
                    foreach (GameObject lootGameObject in loot)
                    {
                        if (lootGameObject.tag == "InteriorEnemy" && lootGameObject.GetComponent<InteriorEnemyWalkerBehavior>() != null)
                        {
                            lootGameObject.GetComponent<InteriorEnemyWalkerBehavior>().NetworkceilingWalker = false;
                        }

                        // Each item is placed at the current random offset, which is then rerolled
                        // for the next item.
                        GameObject loot = (GameObject)Instantiate(lootGameObject, transform.position + randomPos, Quaternion.identity) as GameObject;
                        NetworkServer.Spawn(loot);
                        randomPos = new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, 0);
                    }
                }
            }
            //Turn off the rigidbody
            Rigidbody2D myRB = GetComponent<Rigidbody2D>();
            if (myRB != null)
                myRB.Sleep();

            //Hide our sprites
            TurnInvisible();

            //Find my attackBehaviorScript and turn it off if I have one
            InteriorEnemyAttackBehavior myAttackBehavior = GetComponentInChildren<InteriorEnemyAttackBehavior>();

            // Disabling the attack behaviour keeps the hidden body from hitting anything during
            // the short delay before deletion.
            if (myAttackBehavior != null)
            {
                myAttackBehavior.enabled = false;
            }

            // Deletion waits 0.1 s instead of happening at once.
            if (isServer && deleteOnDie)
            {
                //Destroy ourselves which will destroy main body
                Invoke("DeleteEnemy", 0.1f);
            }
            
        }
    }

    private void ServerSpawnRagdoll()
    {
        if (ignoreRagdollRotation)
        {
            myRagDoll = (GameObject)Instantiate(ragDoll, transform.position, Quaternion.identity) as GameObject;
        }
        else
        {
            myRagDoll = (GameObject)Instantiate(ragDoll, transform.position, transform.rotation) as GameObject;
        }

        Vector3 radDollScale = Vector3.one;
        if (objectForRagDollScale != null)
            radDollScale = new Vector3(System.Math.Abs(objectForRagDollScale.transform.localScale.x),
                                        objectForRagDollScale.transform.localScale.y,
                                        objectForRagDollScale.transform.localScale.z);
        else if (useLocalScaleForRagdoll)
            radDollScale = new Vector3(System.Math.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        else
            radDollScale = new Vector3(System.Math.Abs(transform.lossyScale.x), transform.lossyScale.y, transform.lossyScale.z);

        InteriorEnemyRagDollBehavior ragDollBehavior = myRagDoll.GetComponent<InteriorEnemyRagDollBehavior>();
        if (ragDollBehavior != null)
        {
            ragDollBehavior.NetworkinitialScale = radDollScale;
            // Handle Force
            float totalDamage = lastHitDamage / Mathf.Clamp(initialHealth, 1f, 10000f);
            totalDamage = Mathf.Clamp(totalDamage, 0, 2f);
            // Bigger enemies are pushed less; the area term is clamped so it never divides by
            // zero.
            float scale = Mathf.Clamp(transform.lossyScale.x * transform.lossyScale.y, 0.01f, 1000f);

            Vector2 directionOfForce = (Vector2)transform.position - lastDamagePoint;
            directionOfForce.Normalize();
            // x becomes ±1, pointing away from the hit point, and y is clamped to -0.3..1 so the
            // ragdoll is not thrown steeply downward.
            directionOfForce = new Vector2(Mathf.Sign(directionOfForce.x), Mathf.Clamp(directionOfForce.y, -0.3f, 1f));

            // With a world scale of 1 and a 0.5 ratio, the push is 0.5 * 0.175 = 0.0875 along the
            // direction, capped at 20 below.
            Vector2 totalForce = (totalDamage / scale) * ragdollPushForceMultiplier * directionOfForce;
            totalForce = Vector2.ClampMagnitude(totalForce, 20f);

            ragDollBehavior.NetworkinitialVelocity = totalForce;

            // Handle HP
            ragDollBehavior.Networkhealth = Mathf.RoundToInt((float)initialHealth / (float)1.5);
        }
        else
        {
            Debug.LogWarning("Ragdoll " + myRagDoll + " for gameObject " + gameObject + " has no InteriorEnemyRagDollBehavior component.");
        }
        if (myRagDoll.GetComponent<NetworkIdentity>() != null)
        {
            // Without a NetworkIdentity the ragdoll is only logged as an error and is not spawned
            // on the network.
            NetworkServer.Spawn(myRagDoll);
        }
        else
        {
            Debug.LogError("Ragdoll " + myRagDoll + " for gameObject " + gameObject + " has no NetworkIdentity component.");
        }
    }

    public void ApplyDamage(int damage, bool isMyPlayer, Vector3 location, GameObject damageSource, bool overrideCanHit = false)
    {
        // If it's from a source we aren't using and its isMyPlayer
        if(!DamageSourceIsInUse(damageSource) || overrideCanHit)
        {
            // Add our new source to the list
            damageSources.Add(new DamageSource(damageSource, 0.5f));

            // Update our Position stuff
            lastDamagePoint = location;
            lastPosWhenDamageWasTaken = transform.position;

            // Only the machine whose player dealt the hit changes health and aggro; other machines
            // just show gore.
            if (isMyPlayer)
            {
                if (myWalkerBehavior != null)
                {
                    myWalkerBehavior.Networkaggroed = true;
                    NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestAggro(gameObject, true);
                }
                if (mySwimBehavior != null)
                {
                    mySwimBehavior.Networkaggroed = true;
                    NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestAggro(gameObject, false);
                }

                PlayerStats.IncreaseDamage(NetworkManagerBehavior.myPlayerNetworking.gameObject, damage);

                if (isServer)
                {
                    // The server writes health directly through the SyncVar setter; a client sends
                    // the damage to the server by command.
                    Networkhealth = health - damage;
                }
                else
                {
                    NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestApplyDamageInteriorEnemyDamageController(this.gameObject, damage);
                }
            }

            CreateGore(damage, location);
        }
    }

    private bool DamageSourceIsInUse(GameObject testObj)
    {
        if (testObj != null)
        {
            foreach (DamageSource source in damageSources)
            {
                // Matches by object reference through a linear scan of the active sources.
                if (source.damageSource == testObj)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void CreateGore(int damage, Vector3 location)
    {
        // Objects whose names contain these words get no gore, pain sound or hit-stop.
        if (!name.Contains("Algae") && !name.Contains("Puke") && !name.Contains("Door") && !name.Contains("Barrel") && !name.Contains("Crate"))
        {
            float maxBloodCount = 7;
            float minBloodCount = 4;
            float maxDamage = 30f;
            float minDamage = 5f;
            float minAlphaMultiplier = .85f;
            float maxAlphaMultiplier = 1f;
            float minBloodSizeMultiplier = 1f;
            float maxBloodSizeMultiplier = 1.2f;
            float minBloodVelocity = .9f;
            float maxBloodVelocity = .6f;
            // Scales 4 to 7 pools over 5 to 30 damage. The loop runs while i is below the count,
            // so 10 damage (4.6) gives 5 pools and 1 damage (3.52) gives 4.
            float bloodpoolCount = minBloodCount + ((damage - minDamage) / (maxDamage - minDamage) * (maxBloodCount - minBloodCount));
            float x = location.x - transform.position.x;
            float y = location.y - transform.position.y;

            for (int i = 0; i < bloodpoolCount; i++)
            {
                GoreProducerBehavior gore = ParticleFactory.GetParticle(location, ParticleType.GORE_PRODUCER) as GoreProducerBehavior;
                // Flips the particle's x velocity so it heads toward the side of the enemy that
                // was hit.
                gore.velocity.x = Mathf.Sign(gore.velocity.x) == Mathf.Sign(x) ? gore.velocity.x : -gore.velocity.x;

                gore.sizeMultiplier = minBloodSizeMultiplier + ((damage - minDamage) / (maxDamage - minDamage) * (maxBloodSizeMultiplier - minBloodSizeMultiplier));
                gore.alphaMultiplier = minAlphaMultiplier + ((damage - minDamage) / (maxDamage - minDamage) * (maxAlphaMultiplier - minAlphaMultiplier));
                // Goes from 0.6 at 5 damage to 0.9 at 30 damage.
                gore.maxInitialVelocityMultiplier = maxBloodVelocity + ((damage - minDamage) / (maxDamage - minDamage) * (minBloodVelocity - maxBloodVelocity)); 
            }

            if (pain != null && !pain.isPlaying)
            {
                pain.pitch = Random.Range(0.9f, 1.1f);
                pain.Play();
            }

            // For example, 8 damage gives 0.05 * 3 = 0.15; the 0.3 cap is reached at 35 damage.
            float shakeDistance = 0.05f * Mathf.Sqrt(damage + 1);

            if (shakeDistance > 0.3f)
                shakeDistance = 0.3f;

            hitStopTimer += shakeDistance;
        }
    }

    public void TurnRed()
    {
        foreach (SpriteRenderer sprite in mySprite)
        {
            if (sprite != null)
            {
                sprite.color = Color.red;
                // Red is applied with the original alpha, so translucent enemies stay translucent
                // while flashing.
                float originalAlpha = myColor.a;
                Color colorToSet = Color.red;
                colorToSet.a = originalAlpha;
                colorToSet.r = Color.red.r;
                colorToSet.g = Color.red.g;
                colorToSet.b = Color.red.b;

                sprite.color = colorToSet;
            }
        }
        // The red tint is undone half a second later.
        Invoke("ReturnToNormalColor", 0.5f);
    }

    public void TurnInvisible()
    {
        foreach (SpriteRenderer sprite in mySprite)
        {
            if (sprite != null)
            {
                sprite.enabled = false;
            }
        }
    }

    private void ReturnToNormalColor()
    {
        foreach (SpriteRenderer sprite in mySprite)
        {
            if (sprite != null)
            {
                sprite.color = myColor;
            }
        }
    }

    private void ResetCanHit()
    {
        canHit = true;
    }

    private void DeleteEnemy()
    {
        NetworkServer.Destroy(this.gameObject);
    }

    /// <summary>
    /// Runs once per frame for as long as the object is active, draining hitStopTimer by frame
    /// time.
    /// </summary>
    IEnumerator HitStop()
    {
        while (gameObject.activeSelf)
        {
            if (hitStopTimer > 0f)
            {
                if (hitStopTimer > 0.4f)
                {
                    hitStopTimer = 0.4f;
                }

                if (myAnimator != null)
                {
                    // The animator is frozen during hit-stop and gets its Start-time speed back
                    // once the timer is spent.
                    myAnimator.speed = 0;
                }


                if (!canGetKnockedBack)
                {
                    // Enemies that can't be knocked back are held at their position from the last
                    // hit.
                    transform.position = new Vector2(lastPosWhenDamageWasTaken.x, lastPosWhenDamageWasTaken.y);
                }

                // dir is +1 when the enemy is right of the hit point, so the shake leans away from
                // the blow.
                int dir = (int)Mathf.Sign(transform.position.x - lastDamagePoint.x);
                ShakeEnemy(hitStopTimer / 1f, dir);
                hitStopTimer -= Time.deltaTime;
            }
            else if (myAnimator != null)
            {
                myAnimator.speed = origAnimatorSpeed;
            }

            yield return null;
        }
    }

    private void ShakeEnemy(float shakeDist, int direction)
    {
        // The shake size is capped at 0.05 however large the remaining hit-stop is.
        if (shakeDist > 0.05f)
        {
            shakeDist = 0.05f;
        }
        float xShake = 0;
        float yShake = UnityEngine.Random.Range(-shakeDist / 1, shakeDist / 2);

        if (direction > 0)
        {
            // The range is biased toward the push direction, e.g. d = 0.05 gives x in [-0.025,
            // 0.1].
            xShake = UnityEngine.Random.Range(-shakeDist / 2, shakeDist * 2);
        }
        else
        {
            xShake = UnityEngine.Random.Range(-shakeDist * 2, shakeDist / 2);
        }

        // Only knockable enemies actually move; the others are held still by HitStop.
        if (canGetKnockedBack)
        {
            transform.position = new Vector2(transform.position.x + xShake, transform.position.y + yShake);
        }
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
		// A full update sends health alone, with no dirty mask, and OnDeserialize reads it back
		// the same way when initialState is true.
		if (forceAll)
		{
			writer.WritePackedUInt32((System.UInt32)health);
			return true;
		}

		bool wroteSyncVar = false;

		// Bit 1 marks health as changed; the mask is written first, then health when that bit is
		// set.
		if ((base.syncVarDirtyBits & 1u) != 0u)
		{
			if (!wroteSyncVar)
			{
				writer.WritePackedUInt32(base.syncVarDirtyBits);
				wroteSyncVar = true;
			}

			writer.WritePackedUInt32((System.UInt32)health);
		}

		if (!wroteSyncVar)
		{
			writer.WritePackedUInt32(base.syncVarDirtyBits);
		}

		// Returns true only when health was written, letting the caller know the update carried
		// data.
		return wroteSyncVar;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            health = (Int32)reader.ReadPackedUInt32();
            return;
        }
        int syncVarDistance = (Int32)reader.ReadPackedUInt32();

        // Health is read only when bit 1 is set, mirroring the layout OnSerialize writes.
        if ((syncVarDistance & 1) != 0)
            health = (Int32)reader.ReadPackedUInt32();
    }

    public int Networkhealth
    {
        get
        {
            return health;
        }
        [param: In]
        set
        {
            // SetSyncVar stores the value and marks bit 1 dirty so the next OnSerialize sends it.
            base.SetSyncVar(value, ref health, 1u);
        }
    }

    void UNetVersion()
    {
    }
}
