/*
 * Holds the submarine's network-synchronised state and the per-frame logic that reacts to it:
 * power allocation, health, upgrade counts, mod flags, fuel cap, depth travelled and a run timer.
 * Awake and Start register the instance globally, start two stopwatches and coroutines, and hook
 * game-over, game-end, level-reset and boss-kill events; the server also waits for the submarine
 * to exist and then applies the selected vessel's starting stats. Update drains boost fuel, tracks
 * depth records, fades the low-health alarm and runs an explode countdown, and on the host handles
 * keypad power changes in dev mode. Each SyncVar owns one bit: its Network* setter marks the bit
 * dirty, and OnSerialize and OnDeserialize write and read changed fields in the same ascending bit
 * order, with engine power and health passing through hook methods. The statics totalAmmo,
 * torpedoDispensers and devMode are shared by all instances and cleared when the game ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using System;
using System.Diagnostics;

[NetworkSettings(channel = 3, sendInterval = 0.1f)]
public partial class SubStats : NetworkBehaviour
{
    public ExteriorEnemyStopperBehavior currentStopper;
    /// <summary>
    /// Update fades both alarm sources together toward maxAlarmSoundVolume while health is 10 or
    /// less, and back toward zero otherwise. Only the interior source's volume decides whether
    /// either one is adjusted.
    /// </summary>
    public AudioSource subAlarmInterior;
    public AudioSource subAlarmExterior;
    public float maxAlarmSoundVolume = 0.7f;
    /// <summary>
    /// Set by ExplodeSubmarine on every game-over call, whether or not health has reached zero.
    /// </summary>
    bool subExploded = false;

    /// <summary>
    /// Copied from GlobalStats in Start. UpdateMaxDepth compares this run's deepest point against
    /// it to announce a new record.
    /// </summary>
    int globalDepth;
    /// <summary>
    /// Latches true after the first record announcement, so the "New Depth Record!" banner and log
    /// entry fire at most once per instance.
    /// </summary>
    bool maxedDepth = false;
    /// <summary>
    /// Dirty bit 1. The Range attribute only shapes the inspector slider. Nothing in this class
    /// clamps the synced value to it.
    /// </summary>
    [SerializeField]
    [Range(0, 1)]
    [SyncVar]
    public int subLightsPower;
    /// <summary>
    /// Dirty bit 2. The dev keypad keys change it in steps of one between 0 and 3.
    /// </summary>
    [SerializeField]
    [Range(0, 3)]
    [SyncVar]
    public int subWeaponsPower;
    /// <summary>
    /// Dirty bit 4. The SetSubEnginePower hook runs when the value arrives in a delta update on a
    /// client, and also when the host sets it through NetworksubEnginePower. The hook is what
    /// starts hostStopwatch.
    /// </summary>
    [SerializeField]
    [Range(0, 3)]
    [SyncVar(hook = "SetSubEnginePower")]
    public int subEnginePower;
    /// <summary>
    /// Dirty bit 8. The dev keypad keys change it in steps of one between 0 and 3.
    /// </summary>
    [SerializeField]
    [Range(0, 3)]
    [SyncVar]
    public int subShieldsPower;
    [SerializeField]
    public float subSpeed;
    /// <summary>
    /// Dirty bit 16. It is serialized and synced here but never changed by this class.
    /// </summary>
    [SyncVar]
    [Range(0, 4)]
    [SerializeField]
    public int subPower = 4;
    //HEALTH
    [SyncVar(hook = "SetSubHealth")]
    public int subHealth = 50;
    /// <summary>
    /// Every place this class sets health also sets this to health plus 20. For example, a hull
    /// upgrade from 50 gives 55 health and 75 here, and the Delete key gives 0 and 20.
    /// </summary>
    public int subHealthCheat = 70;
    /// <summary>
    /// Dirty bit 64. AdjustSubmarineStats and ApplyHullUpgrade move it together with subHealth, so
    /// the two start equal for each vessel.
    /// </summary>
    [SyncVar]
    public int maxSubHealth = 50;
    /// <summary>
    /// Dirty bit 128. It is synced here but not written by this class.
    /// </summary>
    [SyncVar]
    public bool subIsBeingGrabbed;
    /// <summary>
    /// Dirty bit 256. This is the largest absolute y position the submarine has reached in the
    /// current run. PoolCurrentDepthToTotal adds it to the total and clears it two seconds later.
    /// </summary>
    [SyncVar]
    public float currentMaxDepthTraveled;
    /// <summary>
    /// Dirty bit 512. It accumulates currentMaxDepthTraveled each time the depth is pooled, on game
    /// over and on an exterior level reset.
    /// </summary>
    [SyncVar]
    public float totalDepthTraveled;
    /// <summary>
    /// Upgrade counts use dirty bits 1024 through 131072 in declaration order. Vessel 4 starts
    /// several of them at -2, and OnSerialize carries negative values through its uint cast.
    /// </summary>
    [SyncVar]
    public int numEngineUpgrades;
    [SyncVar]
    public int numCannonRotationUpgrades;
    [SyncVar]
    public int numShieldRechargeUpgrades;
    [SyncVar]
    public int numHullUpgrades;
    [SyncVar]
    public int numFireRateUpgrades;
    [SyncVar]
    public int numEMPDamageUpgrades;
    [SyncVar]
    public int numFuelUpgrades;
    [SyncVar]
    public int numMaxShieldUpgrades;
    [SyncVar]
    public bool lightUpgrade;
    [SyncVar]
    public bool EMPRechargeUpgrade;
    /// <summary>
    /// The per-vessel upgrade caps are not SyncVars. Each peer fills them in Start from its own
    /// LobbyManagerBehavior.selectedVesselIndex.
    /// </summary>
    public int maxEngineUpgrades;
    public int maxCannonRotationUpgrades;
    public int maxShieldRechargeUpgrades;
    public int maxHullUpgrades;
    public int maxFireRateUpgrades;
    public int maxEMPDamageUpgrades;
    public int maxFuelUpgrades;
    public int maxMaxShieldUpgrades;
    /// <summary>
    /// The mod flags take dirty bits 1048576 through 67108864 in declaration order. This class only
    /// synchronises them.
    /// </summary>
    [SyncVar]
    public bool ln2Mod;
    [SyncVar]
    public bool homingMod;
    [SyncVar]
    public bool rocketMod;
    [SyncVar]
    public bool acidMod;
    [SyncVar]
    public bool laserMod;
    [SyncVar]
    public bool hazardousFuelMod;
    [SyncVar]
    public bool duplicatorMod;

    /// <summary>
    /// Update multiplies this by 256 and by the frame time. The default 0.5 therefore drains 128
    /// units per second at a fuel modifier of 1.
    /// </summary>
    [RangeAttribute(0, 0.1f)]
    public float boostJuiceDrainRate = 0.5f;
    /// <summary>
    /// This is not a SyncVar, so each peer drains and holds its own copy. AdjustSubmarineStats sets
    /// it on the server only.
    /// </summary>
    public float boostJuice = 100;
    /// <summary>
    /// Dirty bit 134217728. Update recomputes it every frame as 100 + 20 per fuel upgrade.
    /// </summary>
    [SyncVar]
    public float maxBoostJuice = 100;

    /// <summary>
    /// Set by AdjustMaxUpgrades: 4 for vessel index 4, 2 for every other index.
    /// </summary>
    public int upgradeRate = 2;
    /// <summary>
    /// Started by SetSubEnginePower on the server the first time engine power goes above zero.
    /// CheckForStopTimer stops it when the boss dies in waterType4.
    /// </summary>
    public Stopwatch hostStopwatch;
    /// <summary>
    /// Started in Awake on every peer. The server copies its elapsed seconds into syncTimerSeconds
    /// once a second.
    /// </summary>
    Stopwatch cheatStopwatch;
    [SyncVar]
    public double syncTimerSeconds;
    bool foundSubmarine;
    bool foundCannon;
    bool foundShield;
    /// <summary>
    /// A copy of isServer taken in Start. OnDestroy uses it so that it unsubscribes exactly the
    /// server-only handlers that Start subscribed.
    /// </summary>
    bool isServerOriginal;
    /// <summary>
    /// Becomes true once health reaches 0. It stays true while health is 10 or less, and clears
    /// when health climbs above 10.
    /// </summary>
    public bool canCountToExplode;
    /// <summary>
    /// Counts down from 5 by frame time while canCountToExplode holds. It returns to 5 whenever
    /// health is above 10.
    /// </summary>
    public float explodeCountdownTimer = 5f;

    /// <summary>
    /// Shared by all instances. GetAllAmmo rebuilds it every frame from torpedoDispensers whenever
    /// that list is non-empty.
    /// </summary>
    public static int totalAmmo;
    /// <summary>
    /// A static list that each Awake replaces with a new empty list. ResetAllStatics clears it at
    /// game end.
    /// </summary>
    public static List<TorpedoDispenserBehavior> torpedoDispensers;

    /// <summary>
    /// Selector values for the first argument of MakeBreakOrDent. Any other value spawns nothing.
    /// </summary>
    public const int BREAK = 1;
    public const int DENT = 2;
    public GameObject breakPrefab;
    public GameObject exteriorExplosion;
    public GameObject shieldPrefab;

    /// <summary>
    /// In the editor this reads true even after ResetAllStatics sets the backing flag to false.
    /// </summary>
    public static bool devMode
    {
        get { return _devMode || Application.isEditor; }
        set { _devMode = value; }
    }
    private static bool _devMode = false;

    /// <summary>
    /// Runs before Start and before any network role is known. Everything set up here happens on
    /// server and clients alike.
    /// </summary>
    private void Awake()
    {
        torpedoDispensers = new List<TorpedoDispenserBehavior>();

        // The most recently woken instance becomes the global one that other code reads through
        // GameControllerBehavior.subStats.
        GameControllerBehavior.subStats = this;

        hostStopwatch = new Stopwatch();
        cheatStopwatch = new Stopwatch();

        // The stopwatch runs from Awake, so syncTimerSeconds counts from object creation, not from
        // the first engine power.
        cheatStopwatch.Start();

        // This coroutine keeps pushing the depth to the achievement manager every 5 seconds until
        // OnDisable stops it.
        StartCoroutine(SetDepthStat());
    }

    void Start()
    {
        // isServer is settled by Start. Caching it keeps the subscriptions and the dev-key check
        // tied to the role this instance began with.
        isServerOriginal = isServer;

        // Multicast delegates run handlers in subscription order, so game over pools the depth
        // first and then runs the explosion effects.
        NetworkManagerBehavior.OnGameOver += PoolCurrentDepthToTotal;
        NetworkManagerBehavior.OnGameOver += ExplodeSubmarine;
        NetworkManagerBehavior.OnGameEnd += ResetAllStatics;

        // Only the server pools depth on a level reset, watches boss kills and publishes the
        // timer.
        if (isServerOriginal)
        {
            ExteriorLevelGeneratorBehavior.ResetExteriorLevel += PoolCurrentDepthToTotal;
            ExteriorEnemyHealth.OnBossKilled += CheckForStopTimer;
            StartCoroutine(UpdateStopwatchSecondsForClients());
        }

        globalDepth = GlobalStats.globalDepth;

        // AdjustMaxUpgrades runs on every peer because the caps it sets are not synced.
        AdjustMaxUpgrades();        
    }

    /// <summary>
    /// This mirrors Start's subscriptions, so destroyed instances are no longer called by the
    /// static events.
    /// </summary>
    private void OnDestroy()
    {
        NetworkManagerBehavior.OnGameOver -= PoolCurrentDepthToTotal;
        NetworkManagerBehavior.OnGameOver -= ExplodeSubmarine;
        NetworkManagerBehavior.OnGameEnd -= ResetAllStatics;

        if (isServerOriginal)
        {
            ExteriorLevelGeneratorBehavior.ResetExteriorLevel -= PoolCurrentDepthToTotal;
            ExteriorEnemyHealth.OnBossKilled -= CheckForStopTimer;
        }

        cheatStopwatch.Stop();
        hostStopwatch.Stop();
    }

    /// <summary>
    /// This stops SetDepthStat, the timer publishing loop and any pending depth reset. No code in
    /// this class restarts them when the object is enabled again.
    /// </summary>
    void OnDisable()
    {
        CancelInvoke();
        StopAllCoroutines();
    }

    public override void OnStartServer()
    {
        base.OnStartServer();

        // Vessel stats are applied only on the server. Clients receive them through the SyncVar
        // fields.
        StartCoroutine(ServerWaitForSubThenSetStats());
    }

    /// <summary>
    /// Polls once per frame until GameControllerBehavior.submarine is set, applies the vessel stats
    /// once, then ends. If the submarine never appears, it keeps polling until the object is
    /// disabled.
    /// </summary>
    IEnumerator ServerWaitForSubThenSetStats()
    {
        while (true)
        {
            if (GameControllerBehavior.submarine != null)
            {
                AdjustSubmarineStats();
                
                break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Handler for OnGameEnd. It clears the statics that would otherwise carry over into the next
    /// game, because they outlive this instance.
    /// </summary>
    void ResetAllStatics()
    {
        devMode = false;
        totalAmmo = 0;

        if (torpedoDispensers != null)
        {
            torpedoDispensers.Clear();
        }
    }

    /// <summary>
    /// Runs only while this peer is the server. Each second it copies the stopwatch into
    /// syncTimerSeconds, which sets dirty bit 268435456 when the value changes.
    /// </summary>
    IEnumerator UpdateStopwatchSecondsForClients()
    {
        while (isServer)
        {
            syncTimerSeconds = cheatStopwatch.Elapsed.TotalSeconds;

            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// The order each frame is: depth tracking, ammo total, fuel cap and drain, low-health alarm
    /// and countdown, then host-only dev keys.
    /// </summary>
    void Update()
    {
        UpdateMaxDepth();

        GetAllAmmo();

        // For example, 2 fuel upgrades give 140. Vessel 4's starting -2 gives 60.
        maxBoostJuice = 100 + (numFuelUpgrades * 20);
        // moveSubmarine stays null when no submarine exists, and the drain condition below then
        // fails.
        MoveSubmarine moveSubmarine = null;

        if (GameControllerBehavior.submarine != null)
        {
            moveSubmarine = GameControllerBehavior.submarine.GetComponent<MoveSubmarine>();
        }

        // Fuel drains only outside a cave, with fuel left, engine power above zero and the
        // submarine boosting. Nothing here stops boostJuice from going slightly below zero on the
        // last frame.
        if (!AIDMBehavior.inCave && boostJuice > 0 && subEnginePower > 0 && moveSubmarine != null && moveSubmarine.boosting)
        {
            float modifier = 1f;

            // The fuel consumption modifier applies only in custom games. Otherwise it stays 1.
            if (GameControllerBehavior.gameSessionOptions.customGame)
            {
                modifier = GameControllerBehavior.gameSessionOptions.fuelConsumptionModifier;
            }

            // Example: rate 0.5, frame time 0.02 s and modifier 1 give 0.5 × 256 × 0.02 = 2.56
            // units this frame.
            float drain = boostJuiceDrainRate * 256 * Time.deltaTime * modifier;

            boostJuice -= drain;
        }

        // Health of 10 or less is the danger band. In it the alarm rises, and once health reaches
        // 0 the explode countdown runs.
        if (subHealth <= 10)
        {
            if (subHealth <= 0)
            {
                // Reaching zero also arms the close-call achievement. The else branch unlocks it
                // if health later climbs above 10.
                canCountToExplode = true;
                GameControllerBehavior.canEarnCloseCallCheevo = true;
            }

            if (canCountToExplode)
            {
                explodeCountdownTimer -= Time.deltaTime;
            }

            // Lerp with factor frameTime × 5 approaches the target geometrically. From 0 at 0.02 s
            // per frame, the first step reaches 0.7 × 0.1 = 0.07.
            if (subAlarmInterior.volume < maxAlarmSoundVolume)
            {
                subAlarmInterior.volume = Mathf.Lerp(subAlarmInterior.volume, maxAlarmSoundVolume, Time.deltaTime * 5f);
                subAlarmExterior.volume = Mathf.Lerp(subAlarmExterior.volume, maxAlarmSoundVolume, Time.deltaTime * 5f);
            }
        }

        else
        {
            // Climbing back above 10 fully resets the countdown, so a later drop to zero starts
            // again from 5 seconds.
            explodeCountdownTimer = 5;
            canCountToExplode = false;

            if (subAlarmInterior.volume > 0)
            {
                subAlarmInterior.volume = Mathf.Lerp(subAlarmInterior.volume, 0, Time.deltaTime * 5f);
                subAlarmExterior.volume = Mathf.Lerp(subAlarmExterior.volume, 0, Time.deltaTime * 5f);
            }

            // The flag is cleared before unlocking, so the achievement is requested once per
            // recovery.
            if (GameControllerBehavior.canEarnCloseCallCheevo)
            {
                GameControllerBehavior.canEarnCloseCallCheevo = false;
                GameControllerBehavior.achievementManager.UnlockAchievement("CloseCall");
            }
        }

        // The keypad controls work only on the instance that started as server, and only in dev
        // mode or in the editor.
        if (isServerOriginal)
        {
            if (devMode)
            {
                // Each pair of keys moves one power system up or down by one, bounded at 0 and 3.
                if (Input.GetKeyDown(KeyCode.Keypad8) && subEnginePower < 3)
                {
                    subEnginePower += 1;
                }

                if (Input.GetKeyDown(KeyCode.Keypad2) && subEnginePower > 0)
                {
                    subEnginePower -= 1;
                }

                if (Input.GetKeyDown(KeyCode.Keypad9) && subWeaponsPower < 3)
                {
                    subWeaponsPower += 1;
                }

                if (Input.GetKeyDown(KeyCode.Keypad3) && subWeaponsPower > 0)
                {
                    subWeaponsPower -= 1;
                }

                if (Input.GetKeyDown(KeyCode.Keypad7) && subShieldsPower < 3)
                {
                    subShieldsPower += 1;
                }

                if (Input.GetKeyDown(KeyCode.Keypad1) && subShieldsPower > 0)
                {
                    subShieldsPower -= 1;
                }

                if (Input.GetKeyDown(KeyCode.Keypad6) && subLightsPower < 3)
                {
                    subLightsPower += 1;
                }

                if (Input.GetKeyDown(KeyCode.Keypad4) && subLightsPower > 0)
                {
                    subLightsPower -= 1;
                }

                // Setting health to 0 arms the explode countdown on the next frame through the
                // health check above.
                if (Input.GetKeyDown(KeyCode.Delete))
                {
                    subHealth = 0;
                    subHealthCheat = 20;
                }
            }
        }
    }

    /// <summary>
    /// SyncVar hook for engine power. OnDeserialize calls it on clients, and the
    /// NetworksubEnginePower setter calls it on the host.
    /// </summary>
    void SetSubEnginePower(int enPower)
    {
        // Writing through the property stores the value and marks dirty bit 4. When the setter
        // already called this hook, syncVarHookGuard is set, so the setter skips the hook and does
        // not recurse.
        NetworksubEnginePower = enPower;

        // Only the server starts the stopwatch, and only once. An engine power of zero, or a
        // stopwatch that is already running, leaves it unchanged.
        if (enPower > 0 && isServer && !hostStopwatch.IsRunning)
        {
            hostStopwatch.Start();
        }
    }

    /// <summary>
    /// Sums torpedo counts across every registered dispenser into the shared static total.
    /// </summary>
    void GetAllAmmo()
    {
        // With an empty list the previous total is kept, not zeroed.
        if (torpedoDispensers.Count > 0)
        {
            totalAmmo = 0;

            foreach (TorpedoDispenserBehavior td in torpedoDispensers)
            {
                // Destroyed Unity objects compare equal to null, so entries for removed dispensers
                // are skipped.
                if (td != null)
                {
                    totalAmmo += td.numTorpedoes;
                }
            }
        }
    }

    /// <summary>
    /// Depth is the absolute y position of the submarine. The record only ever increases until
    /// PoolCurrentDepthToTotal clears it.
    /// </summary>
    void UpdateMaxDepth()
    {
        GameObject submarine = GameControllerBehavior.submarine;

        if (submarine != null)
        {
            // All the work below runs only on frames that beat the current maximum, so the
            // achievement calls happen only while the submarine goes deeper.
            if (Mathf.Abs(submarine.transform.position.y) > currentMaxDepthTraveled)
            {
                currentMaxDepthTraveled = Mathf.Abs(submarine.transform.position.y);

                // Example: with a stored record of 5000, the first frame past 5000 fires the
                // banner. The banner expects a scene object named NewDepthText with an Animator.
                if (currentMaxDepthTraveled > globalDepth && !maxedDepth)
                {
                    GameObject.Find("NewDepthText").GetComponent<Animator>().SetTrigger("Enable");
                    GameControllerBehavior.activityLog.AddLog("New Depth Record!", Color.yellow, 10);
                    maxedDepth = true;
                }

                GameControllerBehavior.achievementManager.SetDepth(currentMaxDepthTraveled);

                // The Leagues achievement unlocks once the run's depth passes 20000 units.
                if (currentMaxDepthTraveled > 20000)
                {
                    GameControllerBehavior.achievementManager.UnlockAchievement("Leagues");
                }
            }
        }
    }

    /// <summary>
    /// Repeats every 5 seconds, even when the depth has not changed, and skips any tick while no
    /// achievement manager exists.
    /// </summary>
    IEnumerator SetDepthStat()
    {
        while (true)
        {
            if (GameControllerBehavior.achievementManager != null)
            {
                GameControllerBehavior.achievementManager.SetDepth(currentMaxDepthTraveled);
            }

            yield return new WaitForSeconds(5f);
        }
    }

    /// <summary>
    /// Picks a random point inside a random BreakZone-tagged collider, at z 0.
    /// </summary>
    Vector3 PickBreakOrDentPosition()
    {
        Vector3 randomPos = Vector3.zero;

        GameObject[] breakZones = GameObject.FindGameObjectsWithTag("BreakZone");
        // The integer Random.Range excludes its upper bound, so the index falls between 0 and
        // Length - 1. At least one BreakZone must exist.
        int randomIndex = UnityEngine.Random.Range(0, breakZones.Length);
        GameObject breakZone = breakZones[randomIndex];
        BoxCollider2D col = breakZone.GetComponent<BoxCollider2D>();

        // The collider's world-space bounds give the rectangle. The float Random.Range includes
        // both ends.
        float minX = col.bounds.min.x;
        float minY = col.bounds.min.y;

        float maxX = col.bounds.max.x;
        float maxY = col.bounds.max.y;

        float randX = UnityEngine.Random.Range(minX, maxX);
        float randY = UnityEngine.Random.Range(minY, maxY);

        randomPos = new Vector3(randX, randY, 0);

        return randomPos;
    }

    /// <summary>
    /// Server-only, and ignored once health is 0 or less. Both kinds are spawned from breakPrefab
    /// and replicated with NetworkServer.Spawn.
    /// </summary>
    public void MakeBreakOrDent(int breakOrDentConstant, bool cameraShake, int initialBreakHealth)
    {
        if (isServer && subHealth > 0)
        {
            Vector3 breakPos = PickBreakOrDentPosition();

            if (breakOrDentConstant == BREAK)
            {
                GameObject newBreak = Instantiate(breakPrefab, breakPos, Quaternion.identity) as GameObject;
                BreakBehavior breakBehavior = newBreak.GetComponent<BreakBehavior>();

                // A value of 0 or less keeps the prefab's own health.
                if (initialBreakHealth > 0)
                {
                    breakBehavior.health = initialBreakHealth;
                }

                NetworkServer.Spawn(newBreak);
            }

            else if (breakOrDentConstant == DENT)
            {
                // A dent is the same prefab with health fixed at 20. The cameraShake argument is
                // honoured only here and is ignored for BREAK.
                GameObject dent = Instantiate(breakPrefab, breakPos, Quaternion.identity) as GameObject;
                BreakBehavior dentBehavior = dent.GetComponent<BreakBehavior>();
                dentBehavior.health = 20;

                if (!cameraShake)
                {
                    dentBehavior.cameraShakeOnStart = false;
                }

                NetworkServer.Spawn(dent);
            }
        }
    }

    /// <summary>
    /// Handler for OnGameOver. The visual destruction happens only if health is 0 or less.
    /// Otherwise only subExploded is set.
    /// </summary>
    void ExplodeSubmarine()
    {
        subExploded = true;

        if (subHealth <= 0)
        {
            GameObject submarine = GameControllerBehavior.submarine;
            submarine.GetComponent<SpriteRenderer>().enabled = false;

            // Zeroing the velocities stops the hidden hull from drifting.
            Rigidbody2D rb2d = submarine.GetComponent<Rigidbody2D>();
            rb2d.velocity = Vector2.zero;
            rb2d.angularVelocity = 0;

            InteriorCameraBehavior.ZoomOut(true);

            // GetComponentsInChildren includes the submarine's own renderer, so this also covers
            // the root again.
            SpriteRenderer[] allChildrenSprites = submarine.GetComponentsInChildren<SpriteRenderer>();

            foreach (SpriteRenderer sr in allChildrenSprites)
            {
                sr.enabled = false;
            }

            // Sets all four power SyncVars to 0. On the server this also marks their dirty bits.
            TurnOffAllPower();

            if (GameControllerBehavior.cannon != null)
            {
                GameObject cannon = GameControllerBehavior.cannon;
                cannon.GetComponent<SpriteRenderer>().enabled = false;
            }

            // Three explosions spawn within ±10 on x and ±5 on y of the submarine. They are plain
            // Instantiate calls, so each peer makes its own.
            for (var i = 0; i < 3; i++)
            {
                var localX = GameControllerBehavior.submarine.transform.position.x + UnityEngine.Random.Range(-10f, 10f);
                var localY = GameControllerBehavior.submarine.transform.position.y + UnityEngine.Random.Range(-5f, 5f);

                var spawnPos = new Vector3(localX, localY, 0);

                GameObject newExplosion = Instantiate(exteriorExplosion, spawnPos, Quaternion.identity) as GameObject;
            }

            GameControllerBehavior.exteriorCameraFollower.Shake();
            GameControllerBehavior.interiorCameraFollower.Shake();
        }
    }

    /// <summary>
    /// Zeroes lights, shields, engines and weapons. subPower is left as it is.
    /// </summary>
    void TurnOffAllPower()
    {
        subLightsPower = 0;
        subShieldsPower = 0;
        subEnginePower = 0;
        subWeaponsPower = 0;
    }

    /// <summary>
    /// Adds this run's deepest point to the total. For example, a total of 1500 and a current 800
    /// give 2300, with current reading 0 two seconds later.
    /// </summary>
    void PoolCurrentDepthToTotal()
    {
        totalDepthTraveled = totalDepthTraveled + currentMaxDepthTraveled;
        // The clear is delayed, so currentMaxDepthTraveled still shows the finished run's depth
        // for two seconds.
        StartCoroutine(ResetCurrentMaxDepthTraveled());
    }

    IEnumerator ResetCurrentMaxDepthTraveled()
    {
        yield return new WaitForSeconds(2);
        currentMaxDepthTraveled = 0;
    }

    /// <summary>
    /// Handler for OnBossKilled, subscribed on the server only. The host stopwatch stops only when
    /// the AIDM is in waterType4. Kills elsewhere leave it running.
    /// </summary>
    void CheckForStopTimer()
    {
        if (GameControllerBehavior.AIDM.currentWaterType == GameControllerBehavior.AIDM.waterType4)
        {
            hostStopwatch.Stop();
        }
    }

    /// <summary>
    /// SyncVar hook for health. On clients it stores the value and recomputes the +20 companion. On
    /// the server the hook does nothing, and the property setter stores the value itself.
    /// </summary>
    void SetSubHealth(int newHealth)
    {
        if (!isServer)
        {
            subHealth = newHealth;
            subHealthCheat = subHealth + 20;
        }
    }

    /// <summary>
    /// Adds 5 to both current and maximum health and counts the upgrade. For example, 50/50 becomes
    /// 55/55.
    /// </summary>
    public void ApplyHullUpgrade()
    {
        subHealth += 5;
        subHealthCheat = subHealth + 20;
        maxSubHealth += 5;

        numHullUpgrades += 1;
    }

    /// <summary>
    /// Server-only table of starting health, upgrade counts and fuel per vessel index. Unknown
    /// indices use the default branch, which matches index 0.
    /// </summary>
    void AdjustSubmarineStats()
    {
        if (isServer)
        {
            switch (LobbyManagerBehavior.selectedVesselIndex)
            {
                //standard sub
                case 0:
                    maxSubHealth = 50;
                    subHealth = 50;
                    subHealthCheat = subHealth + 20;

                    numCannonRotationUpgrades = 0;
                    numEngineUpgrades = 0;
                    numFireRateUpgrades = 0;
                    numShieldRechargeUpgrades = 0;
                    numEMPDamageUpgrades = 0;
                    numFuelUpgrades = 0;
                    numMaxShieldUpgrades = 0;
                    lightUpgrade = false;
                    EMPRechargeUpgrade = false;

                    boostJuice = 100 + (20 * numFuelUpgrades);
                    break;

                //Light & Health
                case 1:
                    maxSubHealth = 60;
                    subHealth = 60;
                    subHealthCheat = subHealth + 20;

                    numCannonRotationUpgrades = 0;
                    numEngineUpgrades = 0;
                    numFireRateUpgrades = 0;
                    numShieldRechargeUpgrades = 0;
                    numEMPDamageUpgrades = 0;
                    numFuelUpgrades = 1;
                    numMaxShieldUpgrades = 0;
                    lightUpgrade = false;
                    EMPRechargeUpgrade = false;
                    boostJuice = 100 + (20 * numFuelUpgrades);
                    break;

                //Shield & EMP
                case 2:
                    maxSubHealth = 40;
                    subHealth = 40;
                    subHealthCheat = subHealth + 20;

                    numCannonRotationUpgrades = 0;
                    numEngineUpgrades = 0;
                    numFireRateUpgrades = 0;
                    numShieldRechargeUpgrades = 1;
                    numEMPDamageUpgrades = 2;
                    numFuelUpgrades = 0;
                    numMaxShieldUpgrades = 0;
                    lightUpgrade = false;
                    EMPRechargeUpgrade = false;
                    boostJuice = 100 + (20 * numFuelUpgrades);
                    break;

                //Fuel & Cannon Rate
                case 3:
                    maxSubHealth = 30;
                    subHealth = 30;
                    subHealthCheat = subHealth + 20;

                    numCannonRotationUpgrades = 0;
                    numEngineUpgrades = 0;
                    numFireRateUpgrades = 0;
                    numShieldRechargeUpgrades = 0;
                    numEMPDamageUpgrades = 0;
                    numFuelUpgrades = 1;
                    numMaxShieldUpgrades = 0;
                    lightUpgrade = false;
                    EMPRechargeUpgrade = false;
                    boostJuice = 100 + (20 * numFuelUpgrades);
                    break;

                //BOSS
                case 4:
                    maxSubHealth = 40;
                    subHealth = 40;
                    subHealthCheat = subHealth + 20;

                    // Vessel 4 starts most upgrade counts at -2. A player therefore buys two
                    // levels before reaching the baseline the other vessels start at.
                    numCannonRotationUpgrades = -2;
                    numEngineUpgrades = -2;
                    numFireRateUpgrades = -2;
                    numShieldRechargeUpgrades = -2;
                    numEMPDamageUpgrades = 0;
                    numFuelUpgrades = -2;
                    numMaxShieldUpgrades = -2;
                    lightUpgrade = false;
                    EMPRechargeUpgrade = false;
                    // With numFuelUpgrades at -2 this gives 100 + 20 × -2 = 60 units of starting
                    // fuel.
                    boostJuice = 100 + (20 * numFuelUpgrades);
                    break;

                // Glowscale
                case 5:
                    maxSubHealth = 50;
                    subHealth = 50;
                    subHealthCheat = subHealth + 20;

                    numCannonRotationUpgrades = 0;
                    numEngineUpgrades = 0;
                    numFireRateUpgrades = 0;
                    numShieldRechargeUpgrades = 0;
                    numEMPDamageUpgrades = 0;
                    numFuelUpgrades = 0;
                    numMaxShieldUpgrades = 0;
                    lightUpgrade = false;
                    EMPRechargeUpgrade = false;
                    boostJuice = 100 + (20 * numFuelUpgrades);
                    break;

                default:
                    maxSubHealth = 50;
                    subHealth = 50;
                    subHealthCheat = subHealth + 20;

                    numCannonRotationUpgrades = 0;
                    numEngineUpgrades = 0;
                    numFireRateUpgrades = 0;
                    numShieldRechargeUpgrades = 0;
                    numEMPDamageUpgrades = 0;
                    numFuelUpgrades = 0;
                    numMaxShieldUpgrades = 0;
                    lightUpgrade = false;
                    EMPRechargeUpgrade = false;
                    boostJuice = 100 + (20 * numFuelUpgrades);
                    break;
            }

            // A custom game overrides the vessel's health and maximum with the session's starting
            // value. Upgrade counts from the switch still apply.
            if (GameControllerBehavior.gameSessionOptions.customGame)
            {
                subHealth = GameControllerBehavior.gameSessionOptions.startingSubHealth;
                maxSubHealth = GameControllerBehavior.gameSessionOptions.startingSubHealth;
                subHealthCheat = subHealth + 20;
            }
        }
    }

    /// <summary>
    /// Per-vessel upgrade caps and upgrade rate. This runs in Start on every peer, since none of
    /// these fields is synced.
    /// </summary>
    void AdjustMaxUpgrades()
    {
        // Standard sub
        switch (LobbyManagerBehavior.selectedVesselIndex)
        {
            case 0:
                maxCannonRotationUpgrades = 4;
                maxEngineUpgrades = 4;
                maxFireRateUpgrades = 4;
                maxShieldRechargeUpgrades = 4;
                maxEMPDamageUpgrades = 2;
                maxHullUpgrades = 10;
                maxFuelUpgrades = 5;
                maxMaxShieldUpgrades = 4;

                upgradeRate = 2;
                break;

            // Light & Health
            case 1:
                maxCannonRotationUpgrades = 4;
                maxEngineUpgrades = 6;
                maxFireRateUpgrades = 5;
                maxShieldRechargeUpgrades = 0;
                maxEMPDamageUpgrades = 2;
                maxHullUpgrades = 10;
                maxFuelUpgrades = 6;
                maxMaxShieldUpgrades = 0;

                upgradeRate = 2;
                break;

            // Shield & EMP
            case 2:
                maxCannonRotationUpgrades = 4;
                maxEngineUpgrades = 5;
                maxFireRateUpgrades = 4;
                maxShieldRechargeUpgrades = 5;
                maxEMPDamageUpgrades = 2;
                maxHullUpgrades = 10;
                maxFuelUpgrades = 5;
                maxMaxShieldUpgrades = 6;

                upgradeRate = 2;
                break;

            // Fuel & Cannon Rate
            case 3:
                maxCannonRotationUpgrades = 4;
                maxEngineUpgrades = 4;
                maxFireRateUpgrades = 4;
                maxShieldRechargeUpgrades = 0;
                maxEMPDamageUpgrades = 2;
                maxHullUpgrades = 10;
                maxFuelUpgrades = 5;
                maxMaxShieldUpgrades = 0;

                upgradeRate = 2;
                break;

            // Boss
            case 4:
                // Vessel 4 has much higher caps than the others, which leaves room above its
                // negative starting counts.
                maxCannonRotationUpgrades = 14;
                maxEngineUpgrades = 10;
                maxFireRateUpgrades = 6;
                maxShieldRechargeUpgrades = 6;
                maxEMPDamageUpgrades = 2;
                maxHullUpgrades = 22;
                maxFuelUpgrades = 10;
                maxMaxShieldUpgrades = 10;

                upgradeRate = 4;
                break;

            //glowscale
            case 5:
                maxCannonRotationUpgrades = 4;
                maxEngineUpgrades = 4;
                maxFireRateUpgrades = 4;
                maxShieldRechargeUpgrades = 6;
                maxEMPDamageUpgrades = 0;
                maxHullUpgrades = 10;
                maxFuelUpgrades = 6;
                maxMaxShieldUpgrades = 6;

                upgradeRate = 2;
                break;

            // Unknown indices get caps like vessel 0, except for an EMP damage cap of 1 instead of
            // 2.
            default:
                maxCannonRotationUpgrades = 4;
                maxEngineUpgrades = 4;
                maxFireRateUpgrades = 4;
                maxShieldRechargeUpgrades = 4;
                maxEMPDamageUpgrades = 1;
                maxHullUpgrades = 10;
                maxFuelUpgrades = 5;
                maxMaxShieldUpgrades = 4;

                maxMaxShieldUpgrades = 4;

                upgradeRate = 2;
                break;
        }
    }

    private void UNetVersion()
    {
    }

    /// <summary>
    /// Each Network* setter hands its field and bit to SetSyncVar. SetSyncVar stores the value and
    /// sets that dirty bit when the value changes, and OnSerialize then picks up the change.
    /// </summary>
    public int NetworksubLightsPower
    {
        get
        {
            return subLightsPower;
        }
        set
        {
            SetSyncVar(value, ref subLightsPower, 1u);
        }
    }

    public int NetworksubWeaponsPower
    {
        get
        {
            return subWeaponsPower;
        }
        set
        {
            SetSyncVar(value, ref subWeaponsPower, 2u);
        }
    }

    public int NetworksubEnginePower
    {
        get
        {
            return subEnginePower;
        }
        set
        {
            // On a host with a local client, the hook runs before the store, and syncVarHookGuard
            // blocks re-entry while it runs. On a pure client or a dedicated server, only the
            // store happens.
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                SetSubEnginePower(value);
                base.syncVarHookGuard = false;
            }
            SetSyncVar(value, ref subEnginePower, 4u);
        }
    }

    public int NetworksubShieldsPower
    {
        get
        {
            return subShieldsPower;
        }
        set
        {
            SetSyncVar(value, ref subShieldsPower, 8u);
        }
    }

    public int NetworksubPower
    {
        get
        {
            return subPower;
        }
        set
        {
            SetSyncVar(value, ref subPower, 16u);
        }
    }

    /// <summary>
    /// Health uses bit 32 and the SetSubHealth hook. The hook does nothing on the server, so on a
    /// host the SetSyncVar call after it is what changes the field.
    /// </summary>
    public int NetworksubHealth
    {
        get
        {
            return subHealth;
        }
        set
        {
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                SetSubHealth(value);
                base.syncVarHookGuard = false;
            }
            SetSyncVar(value, ref subHealth, 32u);
        }
    }

    public int NetworkmaxSubHealth
    {
        get
        {
            return maxSubHealth;
        }
        set
        {
            SetSyncVar(value, ref maxSubHealth, 64u);
        }
    }

    public bool NetworksubIsBeingGrabbed
    {
        get
        {
            return subIsBeingGrabbed;
        }
        set
        {
            SetSyncVar(value, ref subIsBeingGrabbed, 128u);
        }
    }

    public float NetworkcurrentMaxDepthTraveled
    {
        get
        {
            return currentMaxDepthTraveled;
        }
        set
        {
            SetSyncVar(value, ref currentMaxDepthTraveled, 256u);
        }
    }

    public float NetworktotalDepthTraveled
    {
        get
        {
            return totalDepthTraveled;
        }
        set
        {
            SetSyncVar(value, ref totalDepthTraveled, 512u);
        }
    }

    public int NetworknumEngineUpgrades
    {
        get
        {
            return numEngineUpgrades;
        }
        set
        {
            SetSyncVar(value, ref numEngineUpgrades, 1024u);
        }
    }

    public int NetworknumCannonRotationUpgrades
    {
        get
        {
            return numCannonRotationUpgrades;
        }
        set
        {
            SetSyncVar(value, ref numCannonRotationUpgrades, 2048u);
        }
    }

    public int NetworknumShieldRechargeUpgrades
    {
        get
        {
            return numShieldRechargeUpgrades;
        }
        set
        {
            SetSyncVar(value, ref numShieldRechargeUpgrades, 4096u);
        }
    }

    public int NetworknumHullUpgrades
    {
        get
        {
            return numHullUpgrades;
        }
        set
        {
            SetSyncVar(value, ref numHullUpgrades, 8192u);
        }
    }

    public int NetworknumFireRateUpgrades
    {
        get
        {
            return numFireRateUpgrades;
        }
        set
        {
            SetSyncVar(value, ref numFireRateUpgrades, 16384u);
        }
    }

    public int NetworknumEMPDamageUpgrades
    {
        get
        {
            return numEMPDamageUpgrades;
        }
        set
        {
            SetSyncVar(value, ref numEMPDamageUpgrades, 32768u);
        }
    }

    public int NetworknumFuelUpgrades
    {
        get
        {
            return numFuelUpgrades;
        }
        set
        {
            SetSyncVar(value, ref numFuelUpgrades, 65536u);
        }
    }

    public int NetworknumMaxShieldUpgrades
    {
        get
        {
            return numMaxShieldUpgrades;
        }
        set
        {
            SetSyncVar(value, ref numMaxShieldUpgrades, 131072u);
        }
    }

    public bool NetworklightUpgrade
    {
        get
        {
            return lightUpgrade;
        }
        set
        {
            SetSyncVar(value, ref lightUpgrade, 262144u);
        }
    }

    public bool NetworkEMPRechargeUpgrade
    {
        get
        {
            return EMPRechargeUpgrade;
        }
        set
        {
            SetSyncVar(value, ref EMPRechargeUpgrade, 524288u);
        }
    }

    public bool Networkln2Mod
    {
        get
        {
            return ln2Mod;
        }
        set
        {
            SetSyncVar(value, ref ln2Mod, 1048576u);
        }
    }

    public bool NetworkhomingMod
    {
        get
        {
            return homingMod;
        }
        set
        {
            SetSyncVar(value, ref homingMod, 2097152u);
        }
    }

    public bool NetworkrocketMod
    {
        get
        {
            return rocketMod;
        }
        set
        {
            SetSyncVar(value, ref rocketMod, 4194304u);
        }
    }

    public bool NetworkacidMod
    {
        get
        {
            return acidMod;
        }
        set
        {
            SetSyncVar(value, ref acidMod, 8388608u);
        }
    }

    public bool NetworklaserMod
    {
        get
        {
            return laserMod;
        }
        set
        {
            SetSyncVar(value, ref laserMod, 16777216u);
        }
    }

    public bool NetworkhazardousFuelMod
    {
        get
        {
            return hazardousFuelMod;
        }
        set
        {
            SetSyncVar(value, ref hazardousFuelMod, 33554432u);
        }
    }

    public bool NetworkduplicatorMod
    {
        get
        {
            return duplicatorMod;
        }
        set
        {
            SetSyncVar(value, ref duplicatorMod, 67108864u);
        }
    }

    public float NetworkmaxBoostJuice
    {
        get
        {
            return maxBoostJuice;
        }
        set
        {
            SetSyncVar(value, ref maxBoostJuice, 134217728u);
        }
    }

    /// <summary>
    /// The timer uses bit 268435456. It is written and read as a double, unlike the float depth
    /// values.
    /// </summary>
    public double NetworksyncTimerSeconds
    {
        get
        {
            return syncTimerSeconds;
        }
        set
        {
            SetSyncVar(value, ref syncTimerSeconds, 268435456u);
        }
    }

    /// <summary>
    /// Returns true if any field was written. The field order here must match OnDeserialize
    /// exactly, or every later value is misread.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        // On the initial or full send, all 29 fields go out in bit order with no mask in front.
        if (forceAll)
        {
            writer.WritePackedUInt32((uint)subLightsPower);
            writer.WritePackedUInt32((uint)subWeaponsPower);
            writer.WritePackedUInt32((uint)subEnginePower);
            writer.WritePackedUInt32((uint)subShieldsPower);
            writer.WritePackedUInt32((uint)subPower);
            writer.WritePackedUInt32((uint)subHealth);
            writer.WritePackedUInt32((uint)maxSubHealth);
            writer.Write(subIsBeingGrabbed);
            writer.Write(currentMaxDepthTraveled);
            writer.Write(totalDepthTraveled);
            // Negative counts survive the uint cast. For example, -2 is sent as 4294967294, and
            // the int cast on read restores -2.
            writer.WritePackedUInt32((uint)numEngineUpgrades);
            writer.WritePackedUInt32((uint)numCannonRotationUpgrades);
            writer.WritePackedUInt32((uint)numShieldRechargeUpgrades);
            writer.WritePackedUInt32((uint)numHullUpgrades);
            writer.WritePackedUInt32((uint)numFireRateUpgrades);
            writer.WritePackedUInt32((uint)numEMPDamageUpgrades);
            writer.WritePackedUInt32((uint)numFuelUpgrades);
            writer.WritePackedUInt32((uint)numMaxShieldUpgrades);
            writer.Write(lightUpgrade);
            writer.Write(EMPRechargeUpgrade);
            writer.Write(ln2Mod);
            writer.Write(homingMod);
            writer.Write(rocketMod);
            writer.Write(acidMod);
            writer.Write(laserMod);
            writer.Write(hazardousFuelMod);
            writer.Write(duplicatorMod);
            writer.Write(maxBoostJuice);
            writer.Write(syncTimerSeconds);
            return true;
        }
        // flag records whether the mask has been written yet. The mask goes out once, in front of
        // the first dirty field.
        bool flag = false;
        if ((syncVarDirtyBits & 1u) != 0)
        {
            if (!flag)
            {
                // Example: dirty bits 32 | 1024 = 1056 write 1056, then subHealth, then
                // numEngineUpgrades.
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)subLightsPower);
        }
        if ((syncVarDirtyBits & 2u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)subWeaponsPower);
        }
        if ((syncVarDirtyBits & 4u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)subEnginePower);
        }
        if ((syncVarDirtyBits & 8u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)subShieldsPower);
        }
        if ((syncVarDirtyBits & 16u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)subPower);
        }
        if ((syncVarDirtyBits & 32u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)subHealth);
        }
        if ((syncVarDirtyBits & 64u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)maxSubHealth);
        }
        if ((syncVarDirtyBits & 128u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(subIsBeingGrabbed);
        }
        if ((syncVarDirtyBits & 256u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(currentMaxDepthTraveled);
        }
        if ((syncVarDirtyBits & 512u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(totalDepthTraveled);
        }
        if ((syncVarDirtyBits & 1024u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)numEngineUpgrades);
        }
        if ((syncVarDirtyBits & 2048u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)numCannonRotationUpgrades);
        }
        if ((syncVarDirtyBits & 4096u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)numShieldRechargeUpgrades);
        }
        if ((syncVarDirtyBits & 8192u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)numHullUpgrades);
        }
        if ((syncVarDirtyBits & 16384u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)numFireRateUpgrades);
        }
        if ((syncVarDirtyBits & 32768u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)numEMPDamageUpgrades);
        }
        if ((syncVarDirtyBits & 65536u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)numFuelUpgrades);
        }
        if ((syncVarDirtyBits & 131072u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.WritePackedUInt32((uint)numMaxShieldUpgrades);
        }
        if ((syncVarDirtyBits & 262144u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(lightUpgrade);
        }
        if ((syncVarDirtyBits & 524288u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(EMPRechargeUpgrade);
        }
        if ((syncVarDirtyBits & 1048576u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(ln2Mod);
        }
        if ((syncVarDirtyBits & 2097152u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(homingMod);
        }
        if ((syncVarDirtyBits & 4194304u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(rocketMod);
        }
        if ((syncVarDirtyBits & 8388608u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(acidMod);
        }
        if ((syncVarDirtyBits & 16777216u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(laserMod);
        }
        if ((syncVarDirtyBits & 33554432u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(hazardousFuelMod);
        }
        if ((syncVarDirtyBits & 67108864u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(duplicatorMod);
        }
        if ((syncVarDirtyBits & 134217728u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(maxBoostJuice);
        }
        if ((syncVarDirtyBits & 268435456u) != 0)
        {
            if (!flag)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                flag = true;
            }
            writer.Write(syncTimerSeconds);
        }
        // With nothing dirty, the mask 0 is still written so the reader always finds one, and the
        // method returns false.
        if (!flag)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return flag;
    }

    /// <summary>
    /// Reads fields back in the order OnSerialize wrote them. The initial state is a full snapshot,
    /// while later updates start with a dirty mask.
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        // The full snapshot assigns the fields directly, so the engine and health hooks do not run
        // for it.
        if (initialState)
        {
            subLightsPower = (int)reader.ReadPackedUInt32();
            subWeaponsPower = (int)reader.ReadPackedUInt32();
            subEnginePower = (int)reader.ReadPackedUInt32();
            subShieldsPower = (int)reader.ReadPackedUInt32();
            subPower = (int)reader.ReadPackedUInt32();
            subHealth = (int)reader.ReadPackedUInt32();
            maxSubHealth = (int)reader.ReadPackedUInt32();
            subIsBeingGrabbed = reader.ReadBoolean();
            currentMaxDepthTraveled = reader.ReadSingle();
            totalDepthTraveled = reader.ReadSingle();
            numEngineUpgrades = (int)reader.ReadPackedUInt32();
            numCannonRotationUpgrades = (int)reader.ReadPackedUInt32();
            numShieldRechargeUpgrades = (int)reader.ReadPackedUInt32();
            numHullUpgrades = (int)reader.ReadPackedUInt32();
            numFireRateUpgrades = (int)reader.ReadPackedUInt32();
            numEMPDamageUpgrades = (int)reader.ReadPackedUInt32();
            numFuelUpgrades = (int)reader.ReadPackedUInt32();
            numMaxShieldUpgrades = (int)reader.ReadPackedUInt32();
            lightUpgrade = reader.ReadBoolean();
            EMPRechargeUpgrade = reader.ReadBoolean();
            ln2Mod = reader.ReadBoolean();
            homingMod = reader.ReadBoolean();
            rocketMod = reader.ReadBoolean();
            acidMod = reader.ReadBoolean();
            laserMod = reader.ReadBoolean();
            hazardousFuelMod = reader.ReadBoolean();
            duplicatorMod = reader.ReadBoolean();
            maxBoostJuice = reader.ReadSingle();
            syncTimerSeconds = reader.ReadDouble();
            return;
        }
        // Each bit set in the mask means one value follows, in ascending bit order.
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            subLightsPower = (int)reader.ReadPackedUInt32();
        }
        if ((num & 2) != 0)
        {
            subWeaponsPower = (int)reader.ReadPackedUInt32();
        }
        if ((num & 4) != 0)
        {
            // Engine power passes through its hook, so the client stores the value the same way
            // the host does.
            SetSubEnginePower((int)reader.ReadPackedUInt32());
        }
        if ((num & 8) != 0)
        {
            subShieldsPower = (int)reader.ReadPackedUInt32();
        }
        if ((num & 16) != 0)
        {
            subPower = (int)reader.ReadPackedUInt32();
        }
        if ((num & 32) != 0)
        {
            // Health passes through its hook, which on a client also updates subHealthCheat to
            // health plus 20.
            SetSubHealth((int)reader.ReadPackedUInt32());
        }
        if ((num & 64) != 0)
        {
            maxSubHealth = (int)reader.ReadPackedUInt32();
        }
        if ((num & 128) != 0)
        {
            subIsBeingGrabbed = reader.ReadBoolean();
        }
        if ((num & 256) != 0)
        {
            // Depth values are read as floats to match writer.Write(float) on the sending side.
            currentMaxDepthTraveled = reader.ReadSingle();
        }
        if ((num & 512) != 0)
        {
            totalDepthTraveled = reader.ReadSingle();
        }
        if ((num & 1024) != 0)
        {
            numEngineUpgrades = (int)reader.ReadPackedUInt32();
        }
        if ((num & 2048) != 0)
        {
            numCannonRotationUpgrades = (int)reader.ReadPackedUInt32();
        }
        if ((num & 4096) != 0)
        {
            numShieldRechargeUpgrades = (int)reader.ReadPackedUInt32();
        }
        if ((num & 8192) != 0)
        {
            numHullUpgrades = (int)reader.ReadPackedUInt32();
        }
        if ((num & 16384) != 0)
        {
            numFireRateUpgrades = (int)reader.ReadPackedUInt32();
        }
        if ((num & 32768) != 0)
        {
            numEMPDamageUpgrades = (int)reader.ReadPackedUInt32();
        }
        if ((num & 65536) != 0)
        {
            numFuelUpgrades = (int)reader.ReadPackedUInt32();
        }
        if ((num & 131072) != 0)
        {
            numMaxShieldUpgrades = (int)reader.ReadPackedUInt32();
        }
        if ((num & 262144) != 0)
        {
            lightUpgrade = reader.ReadBoolean();
        }
        if ((num & 524288) != 0)
        {
            EMPRechargeUpgrade = reader.ReadBoolean();
        }
        if ((num & 1048576) != 0)
        {
            ln2Mod = reader.ReadBoolean();
        }
        if ((num & 2097152) != 0)
        {
            homingMod = reader.ReadBoolean();
        }
        if ((num & 4194304) != 0)
        {
            rocketMod = reader.ReadBoolean();
        }
        if ((num & 8388608) != 0)
        {
            acidMod = reader.ReadBoolean();
        }
        if ((num & 16777216) != 0)
        {
            laserMod = reader.ReadBoolean();
        }
        if ((num & 33554432) != 0)
        {
            hazardousFuelMod = reader.ReadBoolean();
        }
        if ((num & 67108864) != 0)
        {
            duplicatorMod = reader.ReadBoolean();
        }
        if ((num & 134217728) != 0)
        {
            maxBoostJuice = reader.ReadSingle();
        }
        if ((num & 268435456) != 0)
        {
            // The timer is read as a double, the last field in the sequence.
            syncTimerSeconds = reader.ReadDouble();
        }
    }
}
