/*
 * Tracks an enemy's networked health and runs its hurt and death effects; the server lowers health
 * in ApplyDamage, and every instance's Update notices a drop against the previous frame's value,
 * then plays a pain sound and tints sprites red. On the server, health at or below zero triggers
 * kill credit, optional explode or spawn behaviours and RpcDie, which handles boss rewards, gore
 * and removal. Bosses register themselves in GameControllerBehavior.currentExteriorBoss and, on
 * the server, subscribe to a static debug event that destroys them after a short delay.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Syncs this behaviour's dirty state at most once every 0.05 seconds.
/// </summary>
[NetworkSettings(sendInterval = 0.05f)]
public class ExteriorEnemyHealth : NetworkBehaviour, IDamageable
{
    /// <summary>
    /// Damage cooldown flag; ApplyDamage clears it and ResetCanHit sets it again 0.2 seconds later.
    /// </summary>
    private bool canHit = true;

    [SyncVar] [SerializeField] public int health;
    public bool isBoss; // set this to true for bosses, turns off the regular health bar
    /// <summary>
    /// Last frame's health, compared in Update to detect damage on any instance, because the health
    /// value itself arrives by sync.
    /// </summary>
    private int healthPrevious;
    private bool dead;
    public bool exploderTypeEnemy;
    public bool spawnerEnemy; // if true, then this enemy will spawn an enemy on death
    public bool spawnOnHit; // run spawn logic on hit
    public AudioSource painSound; // makes a random "hurt" sound upon being hurt
    [Range(0, 40)]
    public int goreAmount;
    public bool unlockItemOnDeath; // make this true if you want to destroy an object after death, its RectTransform must be the same size as the enemy for an appealing effect, would probably be beneficial to disable the BoxCollider2D too
    public bool unlockPipeWrenchOnDeath;

    // these are good for bosses that you don't want the player to explode, or end the round
    public bool ignoreEMP;
    public bool notDestroyedOnEnterCave;

    public bool disableKeepOrigColorComponentsOnDamage;
    private Color originalColor;

    [HeaderAttribute("BossID")]
    public bool quadken;
    public bool paleWhale;
    public bool leviathan;
    public bool hive;
    public bool sightless;
    public bool ephyra;
    public bool eruptingShell;
    public bool sleepyGiant;
    public bool ambassador;
    public bool timeDevourer;

    public delegate void EnemyHealthEvents();
    public static event EnemyHealthEvents OnBossKilled;

    public static event EnemyHealthEvents OnBossKilledDebug;

    /// <summary>
    /// Runs before Start, so the boss is registered as the current exterior boss as soon as it
    /// exists.
    /// </summary>
    private void Awake()
    {
        if (isBoss)
        {
            GameControllerBehavior.currentExteriorBoss = gameObject;
        }
    }

    private void OnDestroy()
    {
        // Clears the global only if it still points here, so a newer boss registered since is
        // kept.
        if (GameControllerBehavior.currentExteriorBoss == gameObject)
            GameControllerBehavior.currentExteriorBoss = null;
        CancelInvoke();
        StopAllCoroutines();
    }

    public override void OnStartServer()
    {
        base.OnStartServer();

        if (GameControllerBehavior.xpHandler != null)
        {
            // Scales health by the loop count, e.g. 100 health with numLoops 2 becomes 100 + 200 =
            // 300.
            health = health + (health * GameControllerBehavior.xpHandler.numLoops);
        }
    }

    void Start()
    {
        healthPrevious = health;

        // Only server-side bosses listen for the debug kill event; OnDisable removes the same
        // handler.
        if (isServer && isBoss)
            OnBossKilledDebug += DestroySoon;

    }

    void Update()
    {
        // A drop shows as lower than the stored previous value; a heal or no change skips the hurt
        // effects.
        if (health < healthPrevious) // user got hurt
        {
            if (painSound != null)
            {
                // An already playing pain sound is not restarted, so rapid hits do not cut it off.
                if (!painSound.isPlaying)
                {
                    painSound.pitch = Random.Range(.9f, 1.1f);
                    painSound.Play();
                }
            }

            TurnRed();

            // exterior specific, for npcs that aren't susceptible to collisions
            if (spawnerEnemy && spawnOnHit)
            {
                ExteriorEnemySpawnerBehavior script = GetComponentInChildren<ExteriorEnemySpawnerBehavior>();
                script.Spawn();
            }
        }

        // Updated every frame so each drop is reacted to once.
        healthPrevious = health;

        // The dead flag stops the death steps from repeating on later frames while health stays at
        // or below zero.
        if (health <= 0 && dead == false && isServer)
        {
            if (GameControllerBehavior.xpHandler != null)
            {
                GameControllerBehavior.xpHandler.AddEnemyKilled();
                GameControllerBehavior.xpHandler.AddEnemyKilled();
            }

            if (exploderTypeEnemy)
            {
                ExteriorEnemyExplodeBehavior script = GetComponentInChildren<ExteriorEnemyExplodeBehavior>();
                script.Explode();
            }

            if (spawnerEnemy)
            {
                ExteriorEnemySpawnerBehavior script = GetComponentInChildren<ExteriorEnemySpawnerBehavior>();
                script.Spawn();
            }

            RpcDie();
            dead = true;
        }
    }

    // exterior
    [ClientRpc]
    public void RpcDie()
    {
        // Boss kill credit and achievements are limited to the instance that is also the server.
        if (isBoss && isServer)
        {
            if (GameControllerBehavior.xpHandler != null)
            {
                GameControllerBehavior.xpHandler.AddBossKilled();
            }

            // exterior specific
            if (OnBossKilled != null)
            {
                OnBossKilled.Invoke();

                if (quadken)
                    GameControllerBehavior.achievementManager.UnlockAchievement("Quadken");

                if (leviathan)
                    GameControllerBehavior.achievementManager.UnlockAchievement("Leviathan");

                if (paleWhale)
                    GameControllerBehavior.achievementManager.UnlockAchievement("PaleWhale");

                if (hive)
                    GameControllerBehavior.achievementManager.UnlockAchievement("Hive");

                if (sightless)
                    GameControllerBehavior.achievementManager.UnlockAchievement("Sightless");

                if (ephyra)
                    GameControllerBehavior.achievementManager.UnlockAchievement("Ephyra");

                if (eruptingShell)
                    GameControllerBehavior.achievementManager.UnlockAchievement("Erupting");

                if (sleepyGiant)
                    GameControllerBehavior.achievementManager.UnlockAchievement("SleepyGiant");

                if (ambassador)
                    GameControllerBehavior.achievementManager.UnlockAchievement("Ambassador");


            }
            else
                Debug.LogError("Event OnBossKilled was null when running ExteriorEnemyHealth.RpcDie()");
        }

        if (goreAmount > 0)
        {
            for (int i = 0; i < goreAmount; i++)
            {
                GoreBodyBehavior gore = ParticleFactory.GetParticle(transform.position, ParticleType.GORE_BODY) as GoreBodyBehavior;

                if (gore != null)
                {
                    // Random.Range with ints excludes the upper bound, so each force axis is 70
                    // times -30 to 29, e.g. a roll of 10 gives 700.
                    float newX = 70 * Random.Range(-30, 30);
                    float newY = 70 * Random.Range(-30, 30);
                    gore.AddForce(new Vector3(newX, newY, 0));
                }
            }
        }

        // Unlike the other boss flags, this one does not depend on isBoss or the server check.
        if (timeDevourer)
        {
            GameControllerBehavior.achievementManager.UnlockAchievement("TimeDevourer");
        }

        // destroy
        if (isServer)
        {
            // exterior specific, better method of spawning
            ExteriorEnemyNetworking myEnemyNetworking = GetComponent<ExteriorEnemyNetworking>();
            if (myEnemyNetworking != null)
            {
                myEnemyNetworking.DeleteEnemy(gameObject);
            }
            else
            {
                Debug.LogError("ExteriorEnemyNetworking myEnemyNetworking was null when running ExteriorEnemyHealth.RpcDie(). Performing NetworkServer.Destroy() on self: " + gameObject.name);
                NetworkServer.Destroy(gameObject);
            }
        }
    }

    // Server only function, clients call this with a CmdCommand (in player health script)
    public void ApplyDamage(int damage, bool isMyPlayer, Vector3 location, GameObject damageSource, bool overrideCanHit = false)
    {
        // A hit landing within 0.2 seconds of the last one is ignored unless overrideCanHit is
        // set.
        if (canHit || overrideCanHit)
        {
            // Even when isMyPlayer is false and no health is taken, the cooldown below still
            // starts.
            if (isMyPlayer == true)
            {
                health = health - damage;
            }

            canHit = false;
            Invoke("ResetCanHit", 0.2f);
        }
    }

    void ResetCanHit()
    {
        canHit = true;
    }

    void TurnRed()
    {
        if (disableKeepOrigColorComponentsOnDamage)
        {
            // KeepOriginalColor components are turned off while red and turned back on in
            // ResetColor.
            KeepOriginalColor[] colors = GetComponentsInChildren<KeepOriginalColor>();
            foreach (KeepOriginalColor c in colors)
            {
                c.enabled = false;
            }
        }

        SpriteRenderer[] colors2 = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer r in colors2)
        {
            r.color = Color.red;
        }

        // Each hit schedules its own reset, so sprites return to white half a second after a hit.
        Invoke("ResetColor", 0.5f);
    }

    void ResetColor()
    {
        if (disableKeepOrigColorComponentsOnDamage)
        {
            KeepOriginalColor[] colors = GetComponentsInChildren<KeepOriginalColor>();
            foreach (KeepOriginalColor c in colors)
            {
                c.enabled = true;
            }
        }

        SpriteRenderer[] colors2 = GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer r in colors2)
        {
            // Sprites are restored to white, not to any colour they had before the hit.
            r.color = Color.white;
        }
    }

    /// <summary>
    /// Raises the boss-killed event without a death, leaving the boss alive.
    /// </summary>
    public static void FireOnBossKilledEarly()
    {
        OnBossKilled.Invoke();
    }

    /// <summary>
    /// Reaches every server-side boss subscribed in Start, each of which then destroys itself via
    /// DestroySoon.
    /// </summary>
    public static void FireOnBossKilledDebug()
    {
        if (OnBossKilledDebug != null)
            OnBossKilledDebug.Invoke();
    }

    private void OnDisable()
    {
        if (isServer && isBoss)
            OnBossKilledDebug -= DestroySoon;
    }

    void DestroySoon()
    {
        // Unity's null comparison catches a component that has been destroyed but whose handler is
        // still called.
        if (!this.Equals(null))
            Invoke("DestroySelf", 0.1f);
    }

    void DestroySelf()
    {
        // Deletes the boss through its networking component and ends the boss battle UI.
        if (isServer)
        {
            ExteriorEnemyNetworking myEnemyNetworking = GetComponent<ExteriorEnemyNetworking>();
            myEnemyNetworking.DeleteEnemy(gameObject);

            GameControllerBehavior.bossUI.EndBossBattle();
        }
    }

    /// <summary>
    /// Static events outlive instances, so this drops every subscriber, including destroyed ones.
    /// </summary>
    public static void ClearAllStatics()
    {
        OnBossKilled = null;
        OnBossKilledDebug = null;
    }

    public int Networkhealth
    {
        get
        {
            return health;
        }
        set
        {
            // Writing through SetSyncVar marks the health field dirty with bit 1 so it is sent to
            // clients.
            SetSyncVar(value, ref health, 1u);
        }
    }
}
