/*
 * Runs the server-side director for exterior encounters: it picks a biome for each of five water
 * layers, then decides when and how hard exterior enemies spawn, how many hazards each new level
 * chunk gets, and where caves, civilization entrances, bosses, time travelers and shamblers
 * appear. Level-generator events drive it: a reset advances the water layer and clears per-layer
 * state, each regular chunk raises the difficulty cap and triggers cave and hazard checks, and
 * each chunk change records or replays a level state. The spawn decisions share mutable fields
 * such as the attack count, mandatory rest time and current enemy sets, which Update and the
 * combat and engine monitors keep current. Only the server instance subscribes to these events and
 * starts the loops; clients receive the synced water-type fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class AIDMBehavior : NetworkBehaviour
{
    /// <summary>
    /// Signature for WaterLayerChange; it takes no arguments, so handlers read currentWaterType
    /// themselves.
    /// </summary>
    public delegate void AIDMEvents();

    /// <summary>
    /// Raised from CheckForWaterTypeChange on the first Update after currentWaterType differs from
    /// its previous-frame value; the server wires SetCurrentEnemySet to it, and AllEventsNull drops
    /// every handler at game end because the static event outlives this object.
    /// </summary>
    public static event AIDMEvents WaterLayerChange;
    /// <summary>
    /// Static flag that pauses the enemy spawn loop and the rescue check while set; ResetAllStatics
    /// clears it at game end.
    /// </summary>
    public static bool inCave;
    public static bool inCiv;
    /// <summary>
    /// Biome id per water layer, chosen by SetWaterTypes: layer 1 gets 1 to 3, layer 2 gets 4 or 5,
    /// layer 3 gets 6 or 7, layer 4 gets 8 or 9 and layer 5 is always 10. The ranges never overlap,
    /// which lets waterLayerInt and IncreaseWaterLayer identify the layer from the value alone.
    /// </summary>
    [SyncVar]
    public int waterType1;
    [SyncVar]
    public int waterType2;
    [SyncVar]
    public int waterType3;
    [SyncVar]
    public int waterType4;
    /// <summary>
    /// Biome id of the layer being played (1 to 10); it selects the enemy, hazard, sub-biome, boss
    /// and civilization-entrance arrays. The server assigns it through NetworkcurrentWaterType so
    /// the change is marked for replication.
    /// </summary>
    [SyncVar]
    public int currentWaterType;
    /// <summary>
    /// Value of currentWaterType seen on the previous frame, used only to detect a change.
    /// </summary>
    int waterTypePrevious;
    /// <summary>
    /// Count of layer advances, including those past a loop; it feeds maxEnemiesAttacking and the
    /// break threshold in SetMandatoryRest.
    /// </summary>
    [SyncVar]
    public int numTimesWaterLayerIncreased;
    /// <summary>
    /// Spawn points for exterior enemies and the time devourer; with none registered
    /// SpawnExteriorEnemy returns false and the loop retries after 0.25 s.
    /// </summary>
    public List<ExteriorSpawnPointBehavior> ExteriorSpawnPoints;
    /// <summary>
    /// Set once the fifth layer has been passed; while true the spawn loop keeps a time devourer
    /// alive.
    /// </summary>
    [SyncVar]
    public bool loopedGame;
    public bool makeTimeDevourerAnyway;
    public LevelEnemyRate currentLevelEnemyRate;
    public LevelHazardRate currentLevelHazardRate;
    /// <summary>
    /// Level state per visited chunk, indexed by exterior arrayPosition minus one;
    /// InitializeFirstLevelState seeds index 0 and CalculateLevelState appends one entry per newly
    /// reached chunk.
    /// </summary>
    public List<LevelStateHolder> levelStatesInWaterLayer;
    [Header("Sub biomes")]
    public LevelStateHolder[] atlanticSubBiomes;
    public LevelStateHolder[] arcticSubBiomes;
    public LevelStateHolder[] stormySubBiomes;
    public LevelStateHolder[] darkSubBiomes;
    public LevelStateHolder[] barnacleSubBiomes;
    public LevelStateHolder[] volcanicSubBiomes;
    public LevelStateHolder[] jellySubBiomes;
    public LevelStateHolder[] gigerSubBiomes;
    public LevelStateHolder[] prehistoricSubBiomes;
    public LevelStateHolder[] meteorSubBiomes;
    [Range(0f, 1f)]
    public float timeTravelerExtraChance = 0.03f;
    [Range(0f, 1f)]
    public float timeTravelerEventChance = 0.67f;
    [Range(0f, 1f)]
    public float subBiomeChance = 0.35f;
    [Range(0f, 1f)]
    public float chanceOfUniversalEnemyChoice = 0.05f;
    [Range(0f, 1f)]
    public float chanceOfUniversalHazardChoice = 0.3f;
    [Range(0f, 1f)]
    public float awakenedEnemyChance = 0.3333f;
    [Range(0f, 1f)]
    public float awakenedHazardChance = 0.3333f;
    /// <summary>
    /// Mirror of enemiesAttacking.Count, refreshed each Update and read by the spawn and combat
    /// loops.
    /// </summary>
    public int numEnemiesAttacking;
    /// <summary>
    /// Last spawn probability from SpawnExteriorEnemyConditions; the base weights sum to 1 when
    /// every factor is at its maximum and shieldRemaining is 3, before scaling by level progress
    /// and rate.
    /// </summary>
    public float probabilityToSpawn;
    /// <summary>
    /// Difficulty (0 to 3) of the last chosen spawn; a high previous difficulty lowers the variety
    /// term in the next choice.
    /// </summary>
    public int previousEnemyDifficulty;
    /// <summary>
    /// Seconds until the next spawn evaluation; set by the spawn loop and counted down in Update.
    /// </summary>
    public float timeToNextSpawnEvaluation;
    public float timeToNextHazardEvaluation;
    /// <summary>
    /// Seconds of continuous combat, reset when no enemy is attacking.
    /// </summary>
    public float timeInCombat;
    /// <summary>
    /// Seconds with engine power at zero, compared against 480 s divided by the crew count.
    /// </summary>
    public float timeWithEnginesOff;
    /// <summary>
    /// Extra seconds of no-spawn pause, computed by SetMandatoryRest, added once to the next spawn
    /// wait and then zeroed.
    /// </summary>
    public float mandatoryRestTime;
    public float timeBetweenShamblerEvaluation = 30f;
    [Range(0f, 1f)]
    public float shamblerSpawnChance = 0.5f;
    /// <summary>
    /// True from SetMandatoryRest until the spawn loop has consumed the rest, so a lull does not
    /// queue a second rest.
    /// </summary>
    public bool justRested = true;
    [SyncVar]
    public int waterType5 = 10;
    /// <summary>
    /// Upper bound on tracked spawned enemies, used for the spawn cap and the capacity term of the
    /// difficulty choice.
    /// </summary>
    int maxEnemiesSpawnable = 10;
    /// <summary>
    /// Enemies allowed to attack at once; starts at 2 and is recomputed by IncreaseWaterLayer.
    /// </summary>
    int maxEnemiesAttacking = 2;
    public static float probabilityForUpgradeSpawn = 1f;
    /// <summary>
    /// Divisor applied to each spawn wait; SetCurrentEnemySet derives it from crew size, so a
    /// larger crew means shorter waits.
    /// </summary>
    public float enemySpawnCheckFrequency = 1f;
    public float hazardSpawnCheckFrequency = 1f;
    /// <summary>
    /// Static cave flag: CheckChunkForCaveSpawn raises it to 1 for a chosen chunk, and SpawnCave,
    /// ResetNeedForCaveSpawn or the 30-frame check in CheckIfCaveWasGenerated set it back to 0.
    /// </summary>
    public static float probabilityForCaveSpawn;
    public int chunksSinceLastCaveSpawn;
    /// <summary>
    /// Upper bound on caves per layer; PickCaveSpawns always requests at least 2.
    /// </summary>
    public int maxCavesPerLayer = 3;
    [Range(0f, 1f)]
    public float branchingPathChance = 0.5f;
    /// <summary>
    /// Difficulty cap from 0 to 3, raised by one per regular chunk and reset to 0 with each new
    /// layer; while it is 0 no enemy difficulty is chosen.
    /// </summary>
    public int maxEnemyDifficulty;
    /// <summary>
    /// When true, zero engine power zeroes the spawn probability; CheckEngineStatus clears it after
    /// a long engine-off stretch.
    /// </summary>
    public bool enginesOffStopsEnemySpawn = true;
    /// <summary>
    /// Set once the crew rescue has been granted, which ends CheckForNeedTimeTraveler for this
    /// object's lifetime.
    /// </summary>
    public bool gaveTimeTravelerRescue;
    /// <summary>
    /// Limits civilization entrances to one per layer; ResetCreatedCivEntrance clears it on level
    /// reset.
    /// </summary>
    public bool createdCivEntrance;
    /// <summary>
    /// Static multiplier raised by 0.25 per layer advance and clamped to 1 to 2, so it stops
    /// growing after four advances; reset to 1 at game end.
    /// </summary>
    public static float goldMultiplier = 1f;
    /// <summary>
    /// Chunk numbers (arrayPosition + 1) that should receive a cave in this layer, chosen by
    /// PickCaveSpawns.
    /// </summary>
    public List<int> caveLevels;
    /// <summary>
    /// Subset of caveLevels, each picked with branchingPathChance.
    /// </summary>
    public List<int> branchingPathLevels;
    Coroutine shamblerRoutine;
    /// <summary>
    /// isServer captured in Start so OnDisable removes exactly the handlers that Start added.
    /// </summary>
    bool isServerOriginal;
    /// <summary>
    /// Static list of enemies currently attacking, created in Awake; its count limits new spawns.
    /// </summary>
    public static List<GameObject> enemiesAttacking;
    /// <summary>
    /// Static boss spawn location; SpawnBoss keeps retrying until it is set.
    /// </summary>
    public static GameObject bossSpawnPoint;
    /// <summary>
    /// Static reference to the live time devourer; null lets the spawn loop create a new one.
    /// </summary>
    public static GameObject myTimeDevourer;
    public List<GameObject> spawnedEnemies;
    public List<GameObject> spawnedHazards;
    GameObject lastEnemyTypeSpawned;
    /// <summary>
    /// Point at the biome arrays chosen by SetCurrentEnemySet for the current water type.
    /// </summary>
    GameObject[] currentEnemySetEasy;
    GameObject[] currentEnemySetMedium;
    GameObject[] currentEnemySetHard;
    GameObject[] currentHazardSet;
    GameObject[] currentAwakenedEnemySet;
    GameObject[] currentAwakenedHazardSet;
    /// <summary>
    /// Allowed enemy and hazard lists from the current level state; when non-empty they replace the
    /// biome sets.
    /// </summary>
    GameObject[] currentAllowedEnemiesFromSubBiome;
    GameObject[] currentAllowedHazardsFromSubBiome;
    [Header("Enemies and hazards")]
    public GameObject[] atlanticEnemiesEasy;
    public GameObject[] atlanticEnemiesMedium;
    public GameObject[] atlanticEnemiesHard;
    public GameObject[] atlanticHazards;
    public GameObject[] arcticEnemiesEasy;
    public GameObject[] arcticEnemiesMedium;
    public GameObject[] arcticEnemiesHard;
    public GameObject[] arcticHazards;
    public GameObject[] stormyEnemiesEasy;
    public GameObject[] stormyEnemiesMedium;
    public GameObject[] stormyEnemiesHard;
    public GameObject[] stormyHazards;
    public GameObject[] darkEnemiesEasy;
    public GameObject[] darkEnemiesMedium;
    public GameObject[] darkEnemiesHard;
    public GameObject[] darkHazards;
    public GameObject[] barnacleEnemiesEasy;
    public GameObject[] barnacleEnemiesMedium;
    public GameObject[] barnacleEnemiesHard;
    public GameObject[] barnacleHazards;
    public GameObject[] volcanicEnemiesEasy;
    public GameObject[] volcanicEnemiesMedium;
    public GameObject[] volcanicEnemiesHard;
    public GameObject[] volcanicHazards;
    public GameObject[] jellyEnemiesEasy;
    public GameObject[] jellyEnemiesMedium;
    public GameObject[] jellyEnemiesHard;
    public GameObject[] jellyHazards;
    public GameObject[] gigerEnemiesEasy;
    public GameObject[] gigerEnemiesMedium;
    public GameObject[] gigerEnemiesHard;
    public GameObject[] gigerHazards;
    public GameObject[] prehistoricEnemiesEasy;
    public GameObject[] prehistoricEnemiesMedium;
    public GameObject[] prehistoricEnemiesHard;
    public GameObject[] prehistoricHazards;
    public GameObject[] meteorEnemiesEasy;
    public GameObject[] meteorEnemiesMedium;
    public GameObject[] meteorEnemiesHard;
    public GameObject[] meteorHazards;
    public GameObject[] universalEnemies;
    public GameObject[] universalHazards;
    /// <summary>
    /// Awakened-mode sets per biome; biome 8 uses the Mechanical arrays.
    /// </summary>
    public GameObject[] awakenedEnemiesAtlantic;
    public GameObject[] awakenedEnemiesArctic;
    public GameObject[] awakenedEnemiesStormy;
    public GameObject[] awakenedEnemiesDark;
    public GameObject[] awakenedEnemiesBarnacle;
    public GameObject[] awakenedEnemiesVolcanic;
    public GameObject[] awakenedEnemiesJelly;
    public GameObject[] awakenedEnemiesMechanical;
    public GameObject[] awakenedEnemiesPrehistoric;
    public GameObject[] awakenedEnemiesMeteor;
    public GameObject[] awakenedHazardsAtlantic;
    public GameObject[] awakenedHazardsArctic;
    public GameObject[] awakenedHazardsStormy;
    public GameObject[] awakenedHazardsDark;
    public GameObject[] awakenedHazardsBarnacle;
    public GameObject[] awakenedHazardsVolcanic;
    public GameObject[] awakenedHazardsJelly;
    public GameObject[] awakenedHazardsMechanical;
    public GameObject[] awakenedHazardsPrehistoric;
    public GameObject[] awakenedHazardsMeteor;
    /// <summary>
    /// Indexed by currentWaterType minus 1, so entry 0 is biome 1 and entry 9 is biome 10; a null
    /// entry means no boss spawns.
    /// </summary>
    public GameObject[] bossEnemies;
    [Header("Prefabs")]
    public GameObject timeDevourer;
    public GameObject timeTravelerPrefab;
    public GameObject shamblerPrefab;
    public GameObject cavePrefab;
    public GameObject lairEntrancePrefab;
    public GameObject crabshackPrefab;
    /// <summary>
    /// Civilization entrance per biome, chosen in SpawnCave by currentWaterType.
    /// </summary>
    public GameObject atlanticCivEntrance;
    public GameObject arcticCivEntrance;
    public GameObject stormyCivEntrance;
    public GameObject darkCivEntrance;
    public GameObject barnacleCivEntrance;
    public GameObject volcanicCivEntrance;
    public GameObject jellyCivEntrance;
    public GameObject gigerCivEntrance;
    public GameObject prehistoricCivEntrance;
    public GameObject meteorCivEntrance;

    /// <summary>
    /// Maps currentWaterType to the layer number 1 to 5 by comparing it with each layer's biome id
    /// in order, returning 0 if none match. For example, with waterType3 = 7 and currentWaterType =
    /// 7 it returns 3.
    /// </summary>
    public int waterLayerInt
    {
        get
        {
            if (currentWaterType == waterType1)
            {
                return 1;
            }
            if (currentWaterType == waterType2)
            {
                return 2;
            }
            if (currentWaterType == waterType3)
            {
                return 3;
            }
            if (currentWaterType == waterType4)
            {
                return 4;
            }
            if (currentWaterType == waterType5)
            {
                return 5;
            }
            return 0;
        }
    }

    /// <summary>
    /// Creates the lists here so they exist before Start runs and before Update reads
    /// enemiesAttacking.Count.
    /// </summary>
    void Awake()
    {
        caveLevels = new List<int>();
        branchingPathLevels = new List<int>();
        enemiesAttacking = new List<GameObject>();
        levelStatesInWaterLayer = new List<LevelStateHolder>();
    }

    void Start()
    {
        // Registered on every instance, clients included, so the static event is cleared when the
        // game ends.
        NetworkManagerBehavior.OnGameEndLate += AllEventsNull;
        GameControllerBehavior.AIDM = this;
        ExteriorSpawnPoints = new List<ExteriorSpawnPointBehavior>();
        spawnedEnemies = new List<GameObject>();
        spawnedHazards = new List<GameObject>();
        isServerOriginal = isServer;
        if (isServerOriginal)
        {
            // Assigning through the Network property marks the field for replication; writing
            // currentWaterType directly would change it only on the server.
            NetworkcurrentWaterType = waterType1;
            // SetWaterTypes is delayed and retries until all players have loaded; the three
            // monitors start after 5 s and keep retrying until the submarine exists.
            Invoke("SetWaterTypes", 0.5f);
            Invoke("StartCheckingForSpawnExteriorEnemy", 5f);
            Invoke("StartCheckingCombatStatus", 5f);
            Invoke("StartCheckingEngineStatus", 5f);
            // The rescue watcher starts now but waits 10 s internally before its first check.
            StartCoroutine(CheckForNeedTimeTraveler());
            // Handlers run in subscription order on a level reset: IncreaseWaterLayer goes first
            // so PickCaveSpawns and the level-state handlers already see the new water type, and
            // ClearLevelStates must precede InitializeFirstLevelState so index 0 holds the fresh
            // normal state.
            ExteriorLevelGeneratorBehavior.ResetExteriorLevel += IncreaseWaterLayer;
            ExteriorLevelGeneratorBehavior.ResetExteriorLevel += ResetMaxEnemyDifficulty;
            ExteriorLevelGeneratorBehavior.ResetExteriorLevel += ResetNeedForCaveSpawn;
            ExteriorLevelGeneratorBehavior.ResetExteriorLevel += ResetUpgradeSpawnProbability;
            ExteriorLevelGeneratorBehavior.ResetExteriorLevel += ClearSpawnedEnemies;
            ExteriorLevelGeneratorBehavior.ResetExteriorLevel += ClearSpawnedHazards;
            ExteriorLevelGeneratorBehavior.ResetExteriorLevel += ClearEnemiesAttacking;
            ExteriorLevelGeneratorBehavior.ResetExteriorLevel += PickCaveSpawns;
            ExteriorLevelGeneratorBehavior.ResetExteriorLevel += ClearLevelStates;
            ExteriorLevelGeneratorBehavior.ResetExteriorLevel += InitializeFirstLevelState;
            ExteriorLevelGeneratorBehavior.ResetExteriorLevel += ResetCreatedCivEntrance;
            ExteriorLevelGeneratorBehavior.OnStartedBossFight += SpawnBoss;
            ExteriorLevelGeneratorBehavior.OnChangedLevelChunk += CalculateLevelState;
            ExteriorLevelGeneratorBehavior.OnGeneratedRegularChunk += IncreaseMaxEnemyDifficulty;
            ExteriorLevelGeneratorBehavior.OnGeneratedRegularChunk += CheckChunkForCaveSpawn;
            ExteriorLevelGeneratorBehavior.OnGeneratedRegularChunk += StartGeneratingAllHazardsForThisChunk;
            ExteriorLevelGeneratorBehavior.OnGeneratedPreBossChunk += CheckForGeneratecivEntrance;
            PlayerNetworking.PlayerJoinedMidgame += IntroducePlayerWithTimeTraveler;
            PlayerNetworking.PlayerLeftMidGame += IntroduceBotWithTimeTraveler;
            // SetCurrentEnemySet runs when Update notices the water type change, one frame after
            // the layer advances, not inside the reset itself.
            WaterLayerChange += SetCurrentEnemySet;
            // The first layer gets its caves and starting level state here, because no reset event
            // has fired yet.
            PickCaveSpawns();
            InitializeFirstLevelState();
            // The shambler loop exists only in awakened mode.
            if (GameSessionOptions.awakenedModeStatic)
            {
                shamblerRoutine = StartCoroutine(SpawnShamblerAtIntervals());
            }
        }
        NetworkManagerBehavior.OnGameEndLate += ResetAllStatics;
    }

    /// <summary>
    /// Mirrors Start: handlers are removed only if this instance was the server when it started,
    /// and any exception during teardown is logged as a warning instead of propagating.
    /// </summary>
    void OnDisable()
    {
        try
        {
            if (isServerOriginal)
            {
                ExteriorLevelGeneratorBehavior.ResetExteriorLevel -= IncreaseWaterLayer;
                ExteriorLevelGeneratorBehavior.ResetExteriorLevel -= ResetMaxEnemyDifficulty;
                ExteriorLevelGeneratorBehavior.ResetExteriorLevel -= ResetNeedForCaveSpawn;
                ExteriorLevelGeneratorBehavior.ResetExteriorLevel -= ResetUpgradeSpawnProbability;
                ExteriorLevelGeneratorBehavior.ResetExteriorLevel -= ClearSpawnedEnemies;
                ExteriorLevelGeneratorBehavior.ResetExteriorLevel -= ClearSpawnedHazards;
                ExteriorLevelGeneratorBehavior.ResetExteriorLevel -= ClearEnemiesAttacking;
                ExteriorLevelGeneratorBehavior.ResetExteriorLevel -= PickCaveSpawns;
                ExteriorLevelGeneratorBehavior.ResetExteriorLevel -= ClearLevelStates;
                ExteriorLevelGeneratorBehavior.ResetExteriorLevel -= InitializeFirstLevelState;
                ExteriorLevelGeneratorBehavior.ResetExteriorLevel -= ResetCreatedCivEntrance;
                ExteriorLevelGeneratorBehavior.OnStartedBossFight -= SpawnBoss;
                ExteriorLevelGeneratorBehavior.OnChangedLevelChunk -= CalculateLevelState;
                ExteriorLevelGeneratorBehavior.OnGeneratedRegularChunk -= IncreaseMaxEnemyDifficulty;
                ExteriorLevelGeneratorBehavior.OnGeneratedRegularChunk -= CheckChunkForCaveSpawn;
                ExteriorLevelGeneratorBehavior.OnGeneratedRegularChunk -= StartGeneratingAllHazardsForThisChunk;
                ExteriorLevelGeneratorBehavior.OnGeneratedPreBossChunk -= CheckForGeneratecivEntrance;
                PlayerNetworking.PlayerJoinedMidgame -= IntroducePlayerWithTimeTraveler;
                PlayerNetworking.PlayerLeftMidGame -= IntroduceBotWithTimeTraveler;
                WaterLayerChange -= SetCurrentEnemySet;
            }
            NetworkManagerBehavior.OnGameEndLate -= ResetAllStatics;
            // Stops pending Invoke retries and every coroutine, including the spawn, combat,
            // engine and shambler loops.
            CancelInvoke();
            StopAllCoroutines();
        }
        catch (Exception)
        {
            Debug.LogWarning("Error when running OnDisable for AIDMBehavior.");
        }
    }

    /// <summary>
    /// Statics survive scene changes, so they are reset to their starting values when the game
    /// ends; loopedGame goes through its Network setter so the change is marked for sending.
    /// </summary>
    void ResetAllStatics()
    {
        inCave = false;
        inCiv = false;
        if (enemiesAttacking != null)
        {
            enemiesAttacking.Clear();
        }
        bossSpawnPoint = null;
        myTimeDevourer = null;
        NetworkloopedGame = false;
        probabilityForCaveSpawn = 0f;
        probabilityForUpgradeSpawn = 1f;
        goldMultiplier = 1f;
    }

    /// <summary>
    /// Drops every WaterLayerChange handler and then unsubscribes itself, so it runs once per
    /// subscription.
    /// </summary>
    void AllEventsNull()
    {
        WaterLayerChange = null;
        NetworkManagerBehavior.OnGameEndLate -= AllEventsNull;
    }

    /// <summary>
    /// Runs on server and clients: detects water-type changes and counts the spawn and hazard
    /// timers down to zero or slightly below, since the subtraction is not clamped.
    /// </summary>
    void Update()
    {
        CheckForWaterTypeChange();
        numEnemiesAttacking = enemiesAttacking.Count;
        if (timeToNextSpawnEvaluation > 0f)
        {
            timeToNextSpawnEvaluation -= Time.deltaTime;
        }
        if (timeToNextHazardEvaluation > 0f)
        {
            timeToNextHazardEvaluation -= Time.deltaTime;
        }
    }

    void CheckForWaterTypeChange()
    {
        // Fires WaterLayerChange once per change; waterTypePrevious starts at 0, so the first
        // Update after currentWaterType becomes nonzero also fires it.
        if (currentWaterType != waterTypePrevious && WaterLayerChange != null)
        {
            WaterLayerChange();
        }
        waterTypePrevious = currentWaterType;
    }

    /// <summary>
    /// Rolls the five layer biomes on the server once all players have loaded, otherwise retries
    /// every second. The RNG is reseeded from whole seconds since startup, which affects every
    /// later Random call. Layer 1 is biome 1 when the roll is at most 0.5, 3 when at least 0.75 and
    /// 2 otherwise, roughly 50/25/25. Integer Random.Range excludes its upper bound, so Range(4, 6)
    /// yields 4 or 5. It ends by putting currentWaterType back on layer 1 and reloading the enemy
    /// sets, which IncreaseWaterLayer relies on when looping.
    /// </summary>
    void SetWaterTypes()
    {
        if (isServer)
        {
            if (NetworkManagerBehavior.allPlayersLoadedStableMainScene)
            {
                int num = Mathf.RoundToInt(Time.realtimeSinceStartup);
                UnityEngine.Random.InitState(num);
                float num2 = UnityEngine.Random.Range(0f, 1f);
                if (num2 <= 0.5f)
                {
                    NetworkwaterType1 = 1;
                }
                else if (num2 >= 0.75f)
                {
                    NetworkwaterType1 = 3;
                }
                else
                {
                    NetworkwaterType1 = 2;
                }
                NetworkwaterType2 = UnityEngine.Random.Range(4, 6);
                NetworkwaterType3 = UnityEngine.Random.Range(6, 8);
                NetworkwaterType4 = UnityEngine.Random.Range(8, 10);
                NetworkwaterType5 = 10;
                NetworkcurrentWaterType = waterType1;
                SetCurrentEnemySet();
            }
            else
            {
                Invoke("SetWaterTypes", 1f);
            }
        }
    }

    /// <summary>
    /// Points the current enemy, hazard and awakened sets at the arrays for currentWaterType and
    /// sets the spawn frequency from crew count: count / 3 for most biomes, 0.75 × count / 4 for 6
    /// and 8, and count / 4 for 9 and 10. With 3 crew, biome 1 gives 1.0 and biome 6 gives 0.5625;
    /// an id outside 1 to 10 leaves every set unchanged.
    /// </summary>
    void SetCurrentEnemySet()
    {
        int count = NetworkManagerBehavior.crewMembers.Count;
        switch (currentWaterType)
        {
            case 1:
                currentEnemySetEasy = atlanticEnemiesEasy;
                currentEnemySetMedium = atlanticEnemiesMedium;
                currentEnemySetHard = atlanticEnemiesHard;
                currentHazardSet = atlanticHazards;
                currentAwakenedEnemySet = awakenedEnemiesAtlantic;
                currentAwakenedHazardSet = awakenedHazardsAtlantic;
                enemySpawnCheckFrequency = 1f * ((float)count / 3f);
                hazardSpawnCheckFrequency = 1f;
                break;
            case 2:
                currentEnemySetEasy = arcticEnemiesEasy;
                currentEnemySetMedium = arcticEnemiesMedium;
                currentEnemySetHard = arcticEnemiesHard;
                currentHazardSet = arcticHazards;
                currentAwakenedEnemySet = awakenedEnemiesArctic;
                currentAwakenedHazardSet = awakenedHazardsArctic;
                enemySpawnCheckFrequency = 1f * ((float)count / 3f);
                hazardSpawnCheckFrequency = 1f;
                break;
            case 3:
                currentEnemySetEasy = stormyEnemiesEasy;
                currentEnemySetMedium = stormyEnemiesMedium;
                currentEnemySetHard = stormyEnemiesHard;
                currentHazardSet = stormyHazards;
                currentAwakenedEnemySet = awakenedEnemiesStormy;
                currentAwakenedHazardSet = awakenedHazardsStormy;
                enemySpawnCheckFrequency = 1f * ((float)count / 3f);
                hazardSpawnCheckFrequency = 1f;
                break;
            case 4:
                currentEnemySetEasy = darkEnemiesEasy;
                currentEnemySetMedium = darkEnemiesMedium;
                currentEnemySetHard = darkEnemiesHard;
                currentHazardSet = darkHazards;
                currentAwakenedEnemySet = awakenedEnemiesDark;
                currentAwakenedHazardSet = awakenedHazardsDark;
                enemySpawnCheckFrequency = 1f * ((float)count / 3f);
                hazardSpawnCheckFrequency = 1f;
                break;
            case 5:
                currentEnemySetEasy = barnacleEnemiesEasy;
                currentEnemySetMedium = barnacleEnemiesMedium;
                currentEnemySetHard = barnacleEnemiesHard;
                currentHazardSet = barnacleHazards;
                currentAwakenedEnemySet = awakenedEnemiesBarnacle;
                currentAwakenedHazardSet = awakenedHazardsBarnacle;
                enemySpawnCheckFrequency = 1f * ((float)count / 3f);
                hazardSpawnCheckFrequency = 1f;
                break;
            case 6:
                currentEnemySetEasy = volcanicEnemiesEasy;
                currentEnemySetMedium = volcanicEnemiesMedium;
                currentEnemySetHard = volcanicEnemiesHard;
                currentHazardSet = volcanicHazards;
                currentAwakenedEnemySet = awakenedEnemiesVolcanic;
                currentAwakenedHazardSet = awakenedHazardsVolcanic;
                enemySpawnCheckFrequency = 0.75f * ((float)count / 4f);
                hazardSpawnCheckFrequency = 2f;
                break;
            case 7:
                currentEnemySetEasy = jellyEnemiesEasy;
                currentEnemySetMedium = jellyEnemiesMedium;
                currentEnemySetHard = jellyEnemiesHard;
                currentHazardSet = jellyHazards;
                currentAwakenedEnemySet = awakenedEnemiesJelly;
                currentAwakenedHazardSet = awakenedHazardsJelly;
                enemySpawnCheckFrequency = 1f * ((float)count / 3f);
                hazardSpawnCheckFrequency = 1f;
                break;
            case 8:
                currentEnemySetEasy = gigerEnemiesEasy;
                currentEnemySetMedium = gigerEnemiesMedium;
                currentEnemySetHard = gigerEnemiesHard;
                currentHazardSet = gigerHazards;
                currentAwakenedEnemySet = awakenedEnemiesMechanical;
                currentAwakenedHazardSet = awakenedHazardsMechanical;
                enemySpawnCheckFrequency = 0.75f * ((float)count / 4f);
                hazardSpawnCheckFrequency = 2f;
                break;
            case 9:
                currentEnemySetEasy = prehistoricEnemiesEasy;
                currentEnemySetMedium = prehistoricEnemiesMedium;
                currentEnemySetHard = prehistoricEnemiesHard;
                currentHazardSet = prehistoricHazards;
                currentAwakenedEnemySet = awakenedEnemiesPrehistoric;
                currentAwakenedHazardSet = awakenedHazardsPrehistoric;
                enemySpawnCheckFrequency = 1f * ((float)count / 4f);
                hazardSpawnCheckFrequency = 1f;
                break;
            case 10:
                currentEnemySetEasy = meteorEnemiesEasy;
                currentEnemySetMedium = meteorEnemiesMedium;
                currentEnemySetHard = meteorEnemiesHard;
                currentHazardSet = meteorHazards;
                currentAwakenedEnemySet = awakenedEnemiesMeteor;
                currentAwakenedHazardSet = awakenedHazardsMeteor;
                enemySpawnCheckFrequency = 1f * ((float)count / 4f);
                hazardSpawnCheckFrequency = 1f;
                break;
        }
    }

    /// <summary>
    /// Empties the static attacking list and this object's spawned list together.
    /// </summary>
    void ClearEnemyLists()
    {
        enemiesAttacking.Clear();
        spawnedEnemies.Clear();
    }

    /// <summary>
    /// Polls every second until the submarine exists, then starts CheckEngineStatus by name.
    /// </summary>
    public void StartCheckingEngineStatus()
    {
        if (GameControllerBehavior.submarine != null)
        {
            StartCoroutine("CheckEngineStatus");
        }
        else
        {
            Invoke("StartCheckingEngineStatus", 1f);
        }
    }

    /// <summary>
    /// Every frame, accumulates time with zero engine power. After 480 s divided by crew size
    /// clamped to 1 to 4 (240 s for 2 crew) it lets enemies spawn despite the engines being off and
    /// pauses 20 s per counted crew member; the flag stays false until power returns, which
    /// restores it and resets the timer.
    /// </summary>
    IEnumerator CheckEngineStatus()
    {
        while (true)
        {
            SubStats subStats = GameControllerBehavior.subStats;
            if (subStats != null && GameControllerBehavior.subStats.subEnginePower == 0)
            {
                timeWithEnginesOff += Time.deltaTime;
                float num = Mathf.Clamp(NetworkManagerBehavior.crewMembers.Count, 1f, 4f);
                if (timeWithEnginesOff >= 480f / num)
                {
                    timeWithEnginesOff = 0f;
                    enginesOffStopsEnemySpawn = false;
                    yield return new WaitForSeconds(20f * num);
                }
            }
            else
            {
                timeWithEnginesOff = 0f;
                enginesOffStopsEnemySpawn = true;
            }
            yield return null;
        }
    }

    public void StartCheckingCombatStatus()
    {
        if (GameControllerBehavior.submarine != null)
        {
            StartCoroutine("CheckCombatStatus");
        }
        else
        {
            Invoke("StartCheckingCombatStatus", 1f);
        }
    }

    /// <summary>
    /// Every frame, accumulates combat time while enemies attack. From 100 s on SetMandatoryRest is
    /// called each frame, so the rest keeps growing with timeInCombat until the spawn loop takes
    /// it. When combat ends after more than 10 s with no rest pending and none just taken, a rest
    /// is queued once before the timer resets.
    /// </summary>
    IEnumerator CheckCombatStatus()
    {
        while (true)
        {
            if (numEnemiesAttacking > 0)
            {
                timeInCombat += Time.deltaTime;
                if (timeInCombat >= 100f)
                {
                    SetMandatoryRest();
                }
            }
            else
            {
                if (!justRested && mandatoryRestTime == 0f && timeInCombat > 10f)
                {
                    SetMandatoryRest();
                }
                timeInCombat = 0f;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Computes the next no-spawn pause in seconds as a sum: combat time divided by a random 4 to
    /// 9, a logistic term in the number of hull breaks, and 4 per spawned enemy, the last two
    /// divided by crew size (a crew of 0 counts as 1). The logistic term is 100 / crew / (1 +
    /// e^(-0.3 × (breaks - (8 + layers advanced)))), e.g. 25 for 2 crew with 8 breaks in the first
    /// layer. A 2.5% roll adds 20 s, another 2.5% divides by 3, and the result is clamped to 0 to
    /// 300.
    /// </summary>
    void SetMandatoryRest()
    {
        float num = timeInCombat / UnityEngine.Random.Range(4f, 9f);
        float count = GameControllerBehavior.floodSystemController.breaks.Count;
        float num2 = NetworkManagerBehavior.crewMembers.Count;
        if (num2 == 0f)
        {
            num2 = 1f;
        }
        float num3 = -0.3f;
        float num4 = 100f;
        float num5 = 8f + numTimesWaterLayerIncreased;
        float num6 = num4 / num2 / (1f + Mathf.Exp(num3 * (count - num5)));
        num += num6;
        float num7 = spawnedEnemies.Count * 4f / num2;
        num += num7;
        float num8 = UnityEngine.Random.Range(0f, 1f);
        if (num8 <= 0.025f)
        {
            num += 20f;
        }
        else if (num8 >= 0.975f)
        {
            num /= 3f;
        }
        // Example: 60 s of combat divided by 6 gives 10, plus 25 from breaks and 3 enemies × 4 / 2
        // = 6, totals 41 s before the rare rolls.
        mandatoryRestTime = num;
        mandatoryRestTime = Mathf.Clamp(mandatoryRestTime, 0f, 300f);
        justRested = true;
    }

    /// <summary>
    /// Same submarine wait as the other monitors, polling every 0.9 s.
    /// </summary>
    public void StartCheckingForSpawnExteriorEnemy()
    {
        if (GameControllerBehavior.submarine != null)
        {
            StartCoroutine("CheckForSpawnExteriorEnemy");
        }
        else
        {
            Invoke("StartCheckingForSpawnExteriorEnemy", 0.9f);
        }
    }

    /// <summary>
    /// Main enemy spawn loop. Each pass decides a difficulty, tries a spawn, sets the next wait
    /// and, in looped games, keeps a time devourer alive; the wait is then divided by
    /// enemySpawnCheckFrequency, extended by any mandatory rest and clamped to 0.05 to 300 s.
    /// </summary>
    IEnumerator CheckForSpawnExteriorEnemy()
    {
        while (true)
        {
            // Inside a cave the loop only ticks each frame and discards any queued rest, so no
            // rest carries out of the cave.
            if (inCave)
            {
                mandatoryRestTime = 0f;
                yield return null;
                continue;
            }
            // Nothing spawns on the first chunk; the wait then reuses the last value as Update
            // counted it down.
            if (GameControllerBehavior.exteriorLevelGenerator.arrayPosition > 0)
            {
                int desiredDifficulty = SpawnExteriorEnemyConditions();
                if (desiredDifficulty > 0)
                {
                    if (SpawnExteriorEnemy(desiredDifficulty))
                    {
                        float num = spawnedEnemies.Count;
                        // Level progress: arrayPosition × 1.4 / levelLength clamped to 1, so full
                        // intensity is reached at about 71% of the level.
                        float num2
                            = Mathf.Clamp(GameControllerBehavior.exteriorLevelGenerator.arrayPosition * 1.4f
                                                / GameControllerBehavior.exteriorLevelGenerator.levelLength, 0f, 1f);
                        // Base wait of 4 s plus up to one second per attacking enemy, minus engine
                        // power.
                        timeToNextSpawnEvaluation = 4f + UnityEngine.Random.Range(0f, numEnemiesAttacking)
                                                       - GameControllerBehavior.subStats.subEnginePower;
                        // Averaging the base with base / progress stretches early waits: with base
                        // 4 and progress 0.5, (4 + 8) / 2 = 6 s.
                        float num3 = timeToNextSpawnEvaluation / num2;
                        timeToNextSpawnEvaluation = (timeToNextSpawnEvaluation + num3) / 2f;
                        // The roll spans 0 to spawnedEnemies + 1: at 1.5 or above it adds 7 s,
                        // which cannot happen with no tracked enemies, and at 0.1 or below a
                        // second enemy of random difficulty 1 to maxEnemyDifficulty spawns at
                        // once.
                        float num4 = UnityEngine.Random.Range(0f, num + 1f);
                        if (num4 >= 1.5f)
                        {
                            timeToNextSpawnEvaluation += 7f;
                        }
                        else if (num4 <= 0.1f)
                        {
                            SpawnExteriorEnemy(UnityEngine.Random.Range(1, maxEnemyDifficulty + 1));
                        }
                    }
                    else
                    {
                        // A failed spawn, such as no spawn point or a null prefab, retries after a
                        // short wait.
                        timeToNextSpawnEvaluation = 0.25f;
                    }
                }
                else
                {
                    // No spawn chosen: wait 2 s divided by crew clamped to 1 to 4, e.g. 0.5 s for
                    // 4 crew.
                    float num5 = Mathf.Clamp(NetworkManagerBehavior.crewMembers.Count, 1f, 4f);
                    timeToNextSpawnEvaluation = 2f / num5;
                }
                if (loopedGame || makeTimeDevourerAnyway)
                {
                    // The devourer is placed only at spawn points below the submarine, and only
                    // when at least two such points exist.
                    if (myTimeDevourer == null || myTimeDevourer.gameObject == null)
                    {
                        if (ExteriorSpawnPoints.Count > 0 && ExteriorSpawnPoints.Count > 0)
                        {
                            List<Vector2> list = new List<Vector2>();
                            foreach (ExteriorSpawnPointBehavior exteriorSpawnPoint in ExteriorSpawnPoints)
                            {
                                if (exteriorSpawnPoint.transform.position.y < GameControllerBehavior.submarine.transform.position.y)
                                {
                                    list.Add(exteriorSpawnPoint.transform.position);
                                }
                            }
                            if (list.Count > 1)
                            {
                                int num6 = UnityEngine.Random.Range(0, list.Count);
                                Vector2 value = list[num6];
                                myTimeDevourer = Instantiate(timeDevourer, value, Quaternion.identity);
                                NetworkServer.Spawn(myTimeDevourer);
                            }
                        }
                    }
                }
            }
            timeToNextSpawnEvaluation /= enemySpawnCheckFrequency;
            timeToNextSpawnEvaluation += mandatoryRestTime;
            mandatoryRestTime = 0f;
            // Clearing justRested here lets CheckCombatStatus queue a new rest after the next
            // fight.
            justRested = false;
            timeToNextSpawnEvaluation = Mathf.Clamp(timeToNextSpawnEvaluation, 0.05f, 300f);
            yield return new WaitForSeconds(timeToNextSpawnEvaluation);
        }
    }

    /// <summary>
    /// Returns 0 for no spawn or a difficulty of 1 to 3. It first rolls against probabilityToSpawn,
    /// a weighted sum of the alive crew fraction (0.25), the subHealth to maxSubHealth ratio
    /// (0.25), free attack slots (0.2), shieldRemaining / 3 (0.1) and a random value (0.2), scaled
    /// by level progress, zeroed by dead engines while enginesOffStopsEnemySpawn holds, and
    /// multiplied or divided by 1.25 for HIGH and LOW rates. It also needs fewer tracked enemies
    /// than the cap and a free attack slot.
    /// </summary>
    int SpawnExteriorEnemyConditions()
    {
        if (currentLevelEnemyRate == LevelEnemyRate.NONE)
        {
            return 0;
        }
        float count = NetworkManagerBehavior.crewMembers.Count;
        float num = NetworkManagerBehavior.numPlayersDead;
        float num2
            = Mathf.Clamp(GameControllerBehavior.exteriorLevelGenerator.arrayPosition * 1.4f
                                / GameControllerBehavior.exteriorLevelGenerator.levelLength, 0f, 1f);
        float num3 = Mathf.Clamp(((float)maxEnemiesAttacking - (float)numEnemiesAttacking) / maxEnemiesAttacking, 0f, 1f);
        float num4 = GameControllerBehavior.shieldBehavior.shieldRemaining / 3f;
        float num5 = GameControllerBehavior.subStats.subHealth / GameControllerBehavior.subStats.maxSubHealth;
        float num6 = (count - num) / count;
        float num7 = UnityEngine.Random.Range(0f, 1f);
        float num8 = 1f;
        if (GameControllerBehavior.subStats.subEnginePower == 0)
        {
            num8 = 0f;
        }
        num6 *= 0.25f;
        num5 *= 0.25f;
        num3 *= 0.2f;
        num4 *= 0.1f;
        num7 *= 0.2f;
        probabilityToSpawn = num6 + num5 + num3 + num4 + num7;
        probabilityToSpawn *= num2;
        if (enginesOffStopsEnemySpawn)
        {
            probabilityToSpawn *= num8;
        }
        switch (currentLevelEnemyRate)
        {
            case LevelEnemyRate.HIGH:
                probabilityToSpawn *= 1.25f;
                break;
            case LevelEnemyRate.LOW:
                probabilityToSpawn /= 1.25f;
                break;
            default:
                break;
        }
        // The spawned-enemy cap is arrayPosition + 1 clamped to maxEnemiesSpawnable; HIGH
        // multiplies it by 1.25 without clamping again (8 becomes 10) and LOW divides it by 1.25
        // (5 becomes 4).
        int num9 = Mathf.RoundToInt(Mathf.Floor(
            (GameControllerBehavior.exteriorLevelGenerator.arrayPosition + 1) / 1f));
        num9 = Mathf.Clamp(num9, 0, maxEnemiesSpawnable);
        switch (currentLevelEnemyRate)
        {
            case LevelEnemyRate.HIGH:
                num9 = Mathf.RoundToInt(num9 * 1.25f);
                break;
            case LevelEnemyRate.LOW:
                num9 = Mathf.RoundToInt(num9 / 1.25f);
                num9 = Mathf.Clamp(num9, 0, maxEnemiesSpawnable);
                break;
        }
        if (UnityEngine.Random.Range(0f, 1f) <= probabilityToSpawn && spawnedEnemies.Count < num9 && numEnemiesAttacking < maxEnemiesAttacking)
        {
            // A cap of 0 means no regular chunk has been generated in this layer yet.
            if (maxEnemyDifficulty == 0)
            {
                return 0;
            }
            // Difficulty weights: shield and shield power (0.17), remaining capacity (0.09), a
            // variety term that falls after a high previous difficulty (0.13) and a random value
            // (0.7). Their sum, about 1.09 when every factor is at its maximum, is multiplied by
            // maxEnemyDifficulty, rounded and clamped to 0 to 3.
            float num10 = (GameControllerBehavior.shieldBehavior.shieldRemaining / 2f
                                  + GameControllerBehavior.subStats.subShieldsPower / 2f) / 2f;
            num10 = Mathf.Clamp01(num10);
            float num11 = UnityEngine.Random.Range(0f, 1f);
            float num12 = (((float)maxEnemiesSpawnable - (float)spawnedEnemies.Count) / maxEnemiesSpawnable +
                           (float)(maxEnemiesAttacking - numEnemiesAttacking) / (float)maxEnemiesAttacking) / 2f;
            float num13 = Mathf.Clamp((maxEnemyDifficulty + 1f - previousEnemyDifficulty) / maxEnemyDifficulty, 0f, 1f);
            float num14 = NetworkManagerBehavior.crewMembers.Count / 4f;
            num10 *= 0.17f;
            num14 *= 0.07f;
            num12 *= 0.09f;
            num13 *= 0.13f;
            num11 *= 0.7f;
            // Example with a cap of 3: shield 0.5 gives 0.085, full capacity 0.09, previous
            // difficulty 3 gives (4 - 3) / 3 × 0.13 ≈ 0.043, random 0.5 gives 0.35; 0.568 × 3 ≈
            // 1.7 rounds to 2 (medium). A result of 0 makes the caller skip spawning.
            float num15 = (num10 + num12 + num13 + num11) * maxEnemyDifficulty;
            previousEnemyDifficulty = Mathf.RoundToInt(num15);
            previousEnemyDifficulty = Mathf.Clamp(previousEnemyDifficulty, 0, 3);
            return previousEnemyDifficulty;
        }
        return 0;
    }

    /// <summary>
    /// Spawns one enemy at a random exterior spawn point and reports whether it did. A non-empty
    /// sub-biome list is used regardless of difficulty, even 0; otherwise difficulty picks the
    /// easy, medium or hard set (3 or more is hard), which the universal roll and then the awakened
    /// roll may replace. Returns false when there are no spawn points, the rate is NONE or the
    /// picked prefab is null.
    /// </summary>
    bool SpawnExteriorEnemy(int desiredDifficulty)
    {
        if (ExteriorSpawnPoints.Count > 0 && currentLevelEnemyRate != LevelEnemyRate.NONE)
        {
            GameObject[] array;
            if (currentAllowedEnemiesFromSubBiome != null && currentAllowedEnemiesFromSubBiome.Length > 0)
            {
                array = currentAllowedEnemiesFromSubBiome;
            }
            else
            {
                if (desiredDifficulty == 0)
                {
                    return false;
                }
                if (desiredDifficulty == 1)
                {
                    array = currentEnemySetEasy;
                }
                else if (desiredDifficulty == 2)
                {
                    array = currentEnemySetMedium;
                }
                else
                {
                    array = currentEnemySetHard;
                }
                if (UnityEngine.Random.Range(0f, 1f) <= chanceOfUniversalEnemyChoice && universalEnemies.Length > 0)
                {
                    array = universalEnemies;
                }
                if (GameControllerBehavior.gameSessionOptions != null
                    && GameControllerBehavior.gameSessionOptions.awakenedMode && currentAwakenedEnemySet.Length > 0
                    && UnityEngine.Random.Range(0f, 1f) <= awakenedEnemyChance)
                {
                    array = currentAwakenedEnemySet;
                }
            }
            int index = UnityEngine.Random.Range(0, ExteriorSpawnPoints.Count);
            Vector3 position = ExteriorSpawnPoints[index].transform.position;
            int index2 = UnityEngine.Random.Range(0, array.Length);
            GameObject original = null;
            original = array[index2];
            if (original != null)
            {
                lastEnemyTypeSpawned = original;
                GameObject gameObject = Instantiate(original, position, Quaternion.identity);
                NetworkServer.Spawn(gameObject);
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Copies the spawn point's z rotation into the hazard's synced rotation before
    /// NetworkServer.Spawn so clients get it with the spawn, then marks the point as used by that
    /// hazard. It always returns true.
    /// </summary>
    bool SpawnHazard(HazardSpawnPointPair hspp)
    {
        GameObject gameObject
            = Instantiate(hspp.hazardToSpawn, hspp.spawnPoint.transform.position, Quaternion.identity);
        IZRotation component = gameObject.GetComponent<IZRotation>();
        if (component != null)
        {
            component.NetworkzRotation = hspp.spawnPoint.zRotationValue;
        }
        else
        {
            Debug.LogWarning("SyncRotationOnStart component not found for spawned hazard " + gameObject.name
                             + ". Hazard angle may be incorrect.");
        }
        NetworkServer.Spawn(gameObject);
        hspp.spawnPoint.inUseBy = gameObject;
        hspp.spawnPoint.inUse = true;
        return true;
    }

    /// <summary>
    /// Level-reset handler that advances to the next layer. Example: after the third advance
    /// maxEnemiesAttacking = floor(2 + 1.5) = 3, then clamped to crew count, so a solo crew allows
    /// 1. From layer 5 it marks the game looped, counts the loop for XP if a handler exists and
    /// rerolls all five biomes; SetWaterTypes moves currentWaterType back to layer 1 only once all
    /// players have loaded, and until its retry succeeds it stays at 10.
    /// </summary>
    void IncreaseWaterLayer()
    {
        NetworknumTimesWaterLayerIncreased = numTimesWaterLayerIncreased + 1;
        goldMultiplier += 0.25f;
        goldMultiplier = Mathf.Clamp(goldMultiplier, 1f, 2f);
        int count = NetworkManagerBehavior.crewMembers.Count;
        maxEnemiesAttacking = (int)Mathf.Floor(2f + numTimesWaterLayerIncreased / 2f);
        maxEnemiesAttacking = Mathf.Clamp(maxEnemiesAttacking, 0, count);
        if (currentWaterType == waterType1)
        {
            NetworkcurrentWaterType = waterType2;
        }
        else if (currentWaterType == waterType2)
        {
            NetworkcurrentWaterType = waterType3;
        }
        else if (currentWaterType == waterType3)
        {
            NetworkcurrentWaterType = waterType4;
        }
        else if (currentWaterType == waterType4)
        {
            NetworkcurrentWaterType = waterType5;
        }
        else if (currentWaterType == waterType5)
        {
            NetworkloopedGame = true;
            SetWaterTypes();
            if (GameControllerBehavior.xpHandler != null)
            {
                GameControllerBehavior.xpHandler.AddLoop();
            }
        }
    }

    /// <summary>
    /// Spawns the current biome's boss at bossSpawnPoint, raised 20 units for swimming bosses and
    /// 50 for loose-follow ones, retrying every 0.25 s until the spawn point is known. If the biome
    /// has no boss it fires the boss-killed-early event instead.
    /// </summary>
    void SpawnBoss()
    {
        if (bossEnemies[currentWaterType - 1] != null)
        {
            if (bossSpawnPoint != null)
            {
                Vector2 vec = bossSpawnPoint.transform.position;
                if (bossEnemies[currentWaterType - 1].GetComponent<ExteriorEnemySwimmingBehavior>() != null)
                {
                    vec = new Vector2(vec.x, vec.y + 20f);
                }
                else if (bossEnemies[currentWaterType - 1].GetComponent<LooseFollowBehavior>() != null)
                {
                    vec = new Vector2(vec.x, vec.y + 50f);
                }
                GameObject gameObject = Instantiate(bossEnemies[currentWaterType - 1], vec, Quaternion.identity);
                NetworkServer.Spawn(gameObject);
            }
            else
            {
                Invoke("SpawnBoss", 0.25f);
            }
        }
        else
        {
            ExteriorEnemyHealth.FireOnBossKilledEarly();
        }
    }

    /// <summary>
    /// Server-only entry that maps a cave type to its prefab. Every type except CIVILIZATION also
    /// clears the cave flag and the chunk counter; civilization entrances use the current biome's
    /// prefab, falling back to the Atlantic one for ids outside 1 to 10, and leave both values as
    /// they are.
    /// </summary>
    public void SpawnCave(Vector3 spawnPosition, float zRotation, CaveBehavior.CaveType caveType)
    {
        if (isServer)
        {
            GameObject original = null;
            switch (caveType)
            {
                case CaveBehavior.CaveType.CAVE:
                    original = cavePrefab;
                    probabilityForCaveSpawn = 0f;
                    chunksSinceLastCaveSpawn = 0;
                    break;
                case CaveBehavior.CaveType.BOSS:
                    original = lairEntrancePrefab;
                    probabilityForCaveSpawn = 0f;
                    chunksSinceLastCaveSpawn = 0;
                    break;
                case CaveBehavior.CaveType.CIVILIZATION:
                    switch (currentWaterType)
                    {
                        case 1:
                            original = atlanticCivEntrance;
                            break;
                        case 2:
                            original = arcticCivEntrance;
                            break;
                        case 3:
                            original = stormyCivEntrance;
                            break;
                        case 4:
                            original = darkCivEntrance;
                            break;
                        case 5:
                            original = barnacleCivEntrance;
                            break;
                        case 6:
                            original = volcanicCivEntrance;
                            break;
                        case 7:
                            original = jellyCivEntrance;
                            break;
                        case 8:
                            original = gigerCivEntrance;
                            break;
                        case 9:
                            original = prehistoricCivEntrance;
                            break;
                        case 10:
                            original = meteorCivEntrance;
                            break;
                        default:
                            original = atlanticCivEntrance;
                            break;
                    }
                    break;
                case CaveBehavior.CaveType.CRABSHACK:
                    original = crabshackPrefab;
                    probabilityForCaveSpawn = 0f;
                    chunksSinceLastCaveSpawn = 0;
                    break;
                default:
                    original = cavePrefab;
                    probabilityForCaveSpawn = 0f;
                    chunksSinceLastCaveSpawn = 0;
                    break;
            }
            SpawnCave(spawnPosition, zRotation, original);
        }
    }

    /// <summary>
    /// Sets the cave's synced rotation and water type before NetworkServer.Spawn so clients receive
    /// them with the object; the prefab must carry a CaveBehavior. A null prefab is logged and
    /// nothing spawns.
    /// </summary>
    void SpawnCave(Vector3 spawnPosition, float zRotation, GameObject prefabChosen)
    {
        if (prefabChosen != null)
        {
            GameObject gameObject = Instantiate(prefabChosen, spawnPosition, Quaternion.identity);
            gameObject.GetComponent<CaveBehavior>().NetworkzRotation = zRotation;
            gameObject.GetComponent<CaveBehavior>().NetworkwaterType = currentWaterType;
            NetworkServer.Spawn(gameObject);
        }
        else
        {
            Debug.LogError("Null prefab passed to AIDMBehavior.SpawnCave()");
        }
    }

    /// <summary>
    /// Chooses this layer's cave chunks: 2 to maxCavesPerLayer distinct indices from 1 up to
    /// levelChunks.Length - 3, each then marked as a branching path with branchingPathChance. With
    /// 10 chunks the candidates are 1 to 7; each cave that finds no candidate left is logged. Biome
    /// 10 gets no caves, and until the generator has chunks the pick retries every second.
    /// </summary>
    void PickCaveSpawns()
    {
        branchingPathLevels.Clear();
        caveLevels.Clear();
        if (GameControllerBehavior.exteriorLevelGenerator != null
            && GameControllerBehavior.exteriorLevelGenerator.levelChunks != null
            && GameControllerBehavior.exteriorLevelGenerator.levelChunks.Length > 0 && currentWaterType != 10)
        {
            int num = UnityEngine.Random.Range(2, maxCavesPerLayer + 1);
            List<int> list = new List<int>();
            for (int i = 1; i < GameControllerBehavior.exteriorLevelGenerator.levelChunks.Length - 2; i++)
            {
                list.Add(i);
            }
            for (int j = 0; j < num; j++)
            {
                if (list.Count > 0)
                {
                    int index = UnityEngine.Random.Range(0, list.Count);
                    caveLevels.Add(list[index]);
                    list.RemoveAt(index);
                }
                else
                {
                    Debug.LogError("Requested more caves than there are possible level chunks in PickCaveSpawns()");
                }
            }
            for (int k = 0; k < caveLevels.Count; k++)
            {
                if (UnityEngine.Random.Range(0f, 1f) < branchingPathChance)
                {
                    branchingPathLevels.Add(caveLevels[k]);
                }
            }
        }
        else if (currentWaterType != 10)
        {
            Debug.LogWarning(
                "AIDM tried to pick cave spawn points but found exteriorlevelgenerator was not ready. Waiting 1 second.");
            Invoke("PickCaveSpawns", 1f);
        }
    }
    /// <summary>
    /// Runs after each regular chunk: if the next chunk number (arrayPosition + 1) is a chosen cave
    /// chunk and not past bottom + 1, it raises the cave flag to 1 and starts a check that clears
    /// the flag if no cave has reset it within 30 frames.
    /// </summary>
    void CheckChunkForCaveSpawn()
    {
        int num = GameControllerBehavior.exteriorLevelGenerator.arrayPosition + 1;
        if (caveLevels.Count > 0)
        {
            foreach (int cave in caveLevels)
            {
                if (cave == num && num <= GameControllerBehavior.exteriorLevelGenerator.bottom + 1)
                {
                    probabilityForCaveSpawn = 1f;
                    StartCoroutine(CheckIfCaveWasGenerated());
                    Debug.Log("Cave should go on this chunk!");
                    break;
                }
            }
        }
    }

    /// <summary>
    /// A flag still at 0.9 or more after 30 frames means SpawnCave did not reset it, so it is
    /// cleared instead of carrying into later chunks.
    /// </summary>
    IEnumerator CheckIfCaveWasGenerated()
    {
        for (int num = 0; num < 30; num++)
        {
            yield return null;
        }
        if (probabilityForCaveSpawn >= 0.9f)
        {
            probabilityForCaveSpawn = 0f;
        }
    }

    public void ResetNeedForCaveSpawn()
    {
        probabilityForCaveSpawn = 0f;
    }

    /// <summary>
    /// Capped at 3, so from the third regular chunk of a layer every difficulty is possible.
    /// </summary>
    void IncreaseMaxEnemyDifficulty()
    {
        if (maxEnemyDifficulty < 3)
        {
            maxEnemyDifficulty++;
        }
    }

    void ResetMaxEnemyDifficulty()
    {
        maxEnemyDifficulty = 0;
    }

    void ResetUpgradeSpawnProbability()
    {
        probabilityForUpgradeSpawn = 1f;
    }

    /// <summary>
    /// Sets the current rates and allowed lists for the chunk just entered, at index arrayPosition
    /// - 1. A recorded state is reapplied, so returning to a chunk keeps its sub-biome. For a new
    /// chunk a subBiomeChance roll either takes a random sub-biome of the current biome and tints
    /// the newest chunk overlay to alpha 0.1 to 0.2, or records a plain NORMAL state with no
    /// allowed lists; only new chunks roll for a time traveler. Example: with index 0 seeded,
    /// arrayPosition 1 reuses it and arrayPosition 2 appends index 1.
    /// </summary>
    void CalculateLevelState()
    {
        int num = GameControllerBehavior.exteriorLevelGenerator.arrayPosition - 1;
        Debug.Log("AIDM Checking exterior level array position: " + num);
        if (levelStatesInWaterLayer.Count > num)
        {
            Debug.Log("Level States count = " + levelStatesInWaterLayer.Count);
            if (levelStatesInWaterLayer[num] != null)
            {
                LevelStateHolder levelStateHolder = levelStatesInWaterLayer[num];
                currentLevelEnemyRate = levelStateHolder.enemyRate;
                currentLevelHazardRate = levelStateHolder.hazardRate;
                currentAllowedEnemiesFromSubBiome = levelStateHolder.allowedEnemies;
                currentAllowedHazardsFromSubBiome = levelStateHolder.allowedHazards;
            }
            else
            {
                Debug.LogError("AIDM tried to find a level state for current water layer but failed!");
            }
        }
        else
        {
            LevelStateHolder normalLevelState = new LevelStateHolder();
            if (UnityEngine.Random.Range(0f, 1f) <= subBiomeChance)
            {
                LevelStateHolder[] subBiomes = null;
                switch (currentWaterType)
                {
                    case 1:
                        subBiomes = atlanticSubBiomes;
                        break;
                    case 2:
                        subBiomes = arcticSubBiomes;
                        break;
                    case 3:
                        subBiomes = stormySubBiomes;
                        break;
                    case 4:
                        subBiomes = darkSubBiomes;
                        break;
                    case 5:
                        subBiomes = barnacleSubBiomes;
                        break;
                    case 6:
                        subBiomes = volcanicSubBiomes;
                        break;
                    case 7:
                        subBiomes = jellySubBiomes;
                        break;
                    case 8:
                        subBiomes = gigerSubBiomes;
                        break;
                    case 9:
                        subBiomes = prehistoricSubBiomes;
                        break;
                    case 10:
                        subBiomes = meteorSubBiomes;
                        break;
                    default:
                        subBiomes = atlanticSubBiomes;
                        break;
                }
                LevelStateHolder chosenSubBiome = subBiomes[UnityEngine.Random.Range(0, subBiomes.Length)];
                // The inspector's holder object itself is stored, so every chunk that draws this
                // sub-biome shares the same instance.
                levelStatesInWaterLayer.Add(chosenSubBiome);
                currentLevelEnemyRate = chosenSubBiome.enemyRate;
                currentAllowedEnemiesFromSubBiome = chosenSubBiome.allowedEnemies;
                currentLevelHazardRate = chosenSubBiome.hazardRate;
                currentAllowedHazardsFromSubBiome = chosenSubBiome.allowedHazards;
                float overlayAlpha = UnityEngine.Random.Range(0.1f, 0.2f);
                GameControllerBehavior.exteriorLevelGenerator.mostRecentOverlay.GetComponent<ExteriorChunkOverlayBehavior>().Networkalpha
                    = overlayAlpha;
                GameControllerBehavior.exteriorLevelGenerator.mostRecentOverlay.GetComponent<ExteriorChunkOverlayBehavior>().SetAlpha();
            }
            else
            {
                currentLevelEnemyRate = LevelEnemyRate.NORMAL;
                currentLevelHazardRate = LevelHazardRate.NORMAL;
                normalLevelState.enemyRate = currentLevelEnemyRate;
                normalLevelState.hazardRate = currentLevelHazardRate;
                normalLevelState.allowedEnemies = null;
                normalLevelState.allowedHazards = null;
                levelStatesInWaterLayer.Add(normalLevelState);
            }
            CheckForTimeTraveler(levelStatesInWaterLayer[levelStatesInWaterLayer.Count - 1]);
        }
    }

    /// <summary>
    /// NONE stops enemy spawning entirely; HIGH and LOW scale both the spawn chance and the
    /// spawned-enemy cap by 1.25.
    /// </summary>
    public enum LevelEnemyRate
    {
        NORMAL,
        HIGH,
        LOW,
        NONE
    }

    public enum LevelEnemyState
    {
        NORMAL,
        EASYBIAS,
        HARDBIAS,
        ONETYPEONLY
    }

    /// <summary>
    /// Sets the hazard count per chunk: NONE 0, LOW 1 to 3, NORMAL 3 to 6, HIGH 6 to 10.
    /// </summary>
    public enum LevelHazardRate
    {
        NORMAL,
        HIGH,
        LOW,
        NONE
    }

    public enum LevelHazardState
    {
        NORMAL,
        ONETYPEONLY
    }

    [Serializable]
    public partial class LevelStateHolder
    {
        public LevelEnemyRate enemyRate;

        public LevelHazardRate hazardRate;

        /// <summary>
        /// Null or empty allowed lists mean the biome's own enemy and hazard sets are used.
        /// </summary>
        public GameObject[] allowedEnemies;

        public GameObject[] allowedHazards;
    }

    public partial class HazardSpawnPointPair
    {
        /// <summary>
        /// One rock spawn point paired with the hazard prefab to place there.
        /// </summary>
        public RockAttachedSpawnPointBehavior spawnPoint;

        public GameObject hazardToSpawn;
    }

    void StartGeneratingAllHazardsForThisChunk()
    {
        StartCoroutine(GenerateAllHazardsForThisChunk());
    }

    /// <summary>
    /// Waits five frames after a regular chunk is generated, then takes the last non-null entry of
    /// loadedLevelChunks and fills some of its rock spawn points with hazards. The count comes from
    /// the most recently recorded level state's hazard rate, is multiplied by 1.33 in the Volcanic
    /// and Mechanical biomes (6 becomes 8) and is capped at the number of points.
    /// </summary>
    IEnumerator GenerateAllHazardsForThisChunk()
    {
        int framesToWait = 5;
        while (framesToWait > 0)
        {
            framesToWait--;
            yield return null;
        }
        GameObject gameObject = null;
        for (int i = 0; i < GameControllerBehavior.exteriorLevelGenerator.loadedLevelChunks.Length; i++)
        {
            GameObject gameObject2 = GameControllerBehavior.exteriorLevelGenerator.loadedLevelChunks[i];
            if (gameObject2 != null)
            {
                gameObject = gameObject2;
            }
        }
        if (gameObject != null)
        {
            RockAttachedSpawnPointBehavior[] componentsInChildren
                = gameObject.GetComponentsInChildren<RockAttachedSpawnPointBehavior>();
            List<RockAttachedSpawnPointBehavior> list = new List<RockAttachedSpawnPointBehavior>();
            RockAttachedSpawnPointBehavior[] array = componentsInChildren;
            foreach (RockAttachedSpawnPointBehavior item in array)
            {
                list.Add(item);
            }
            if (componentsInChildren.Length > 0)
            {
                LevelStateHolder levelStateHolder = levelStatesInWaterLayer[levelStatesInWaterLayer.Count - 1];
                int num2 = 0;
                switch (levelStateHolder.hazardRate)
                {
                    case LevelHazardRate.NONE:
                        num2 = 0;
                        break;
                    case LevelHazardRate.LOW:
                        num2 = UnityEngine.Random.Range(1, 4);
                        break;
                    case LevelHazardRate.NORMAL:
                        num2 = UnityEngine.Random.Range(3, 7);
                        break;
                    case LevelHazardRate.HIGH:
                        num2 = UnityEngine.Random.Range(6, 11);
                        break;
                    default:
                        num2 = 0;
                        break;
                }
                // GetHashCode on these enum members yields their integer values, which are
                // compared with the biome id.
                if (currentWaterType == GlobalStats.WaterType.Volcanic.GetHashCode() || currentWaterType == GlobalStats.WaterType.Mechanical.GetHashCode())
                {
                    num2 = Mathf.RoundToInt(num2 * 1.33f);
                }
                if (num2 > componentsInChildren.Length)
                {
                    num2 = componentsInChildren.Length;
                }
                if (num2 > 0)
                {
                    // A state whose only allowed hazard has Bubble in its name raises the count to
                    // at least two thirds of the points, e.g. 8 of 12; this never exceeds the
                    // point total.
                    if (levelStateHolder.allowedHazards != null
                        && levelStateHolder.allowedHazards.Length == 1
                        && levelStateHolder.allowedHazards[0].name.Contains("Bubble"))
                    {
                        Debug.Log("Bubble frenzy!");
                        num2 = Mathf.Max(num2, Mathf.RoundToInt(componentsInChildren.Length / 1.5f));
                    }
                    HazardSpawnPointPair[] hspps = new HazardSpawnPointPair[num2];
                    // Each pair draws a distinct point, removed from the candidate list so no
                    // point gets two hazards.
                    for (int j = 0; j < hspps.Length; j++)
                    {
                        HazardSpawnPointPair hazardSpawnPointPair = new HazardSpawnPointPair();
                        hspps[j] = hazardSpawnPointPair;
                        int index = UnityEngine.Random.Range(0, list.Count);
                        hspps[j].spawnPoint = list[index];
                        list.Remove(list[index]);
                    }
                    // A sub-biome list is used as is; otherwise each hazard comes from the biome
                    // set, possibly replaced by a universal one and then by an awakened one.
                    if (levelStateHolder.allowedHazards != null && levelStateHolder.allowedHazards.Length > 0)
                    {
                        HazardSpawnPointPair[] array2 = hspps;
                        foreach (HazardSpawnPointPair hazardSpawnPointPair2 in array2)
                        {
                            GameObject hazardToSpawn
                                = levelStateHolder.allowedHazards[
                                    UnityEngine.Random.Range(0, levelStateHolder.allowedHazards.Length)];
                            hazardSpawnPointPair2.hazardToSpawn = hazardToSpawn;
                        }
                    }
                    else
                    {
                        for (int k = 0; k < hspps.Length; k++)
                        {
                            int num3 = UnityEngine.Random.Range(0, currentHazardSet.Length);
                            hspps[k].hazardToSpawn = currentHazardSet[num3];
                            if (UnityEngine.Random.Range(0f, 1f) <= chanceOfUniversalHazardChoice
                                && universalHazards.Length > 0)
                            {
                                hspps[k].hazardToSpawn
                                    = universalHazards[UnityEngine.Random.Range(0, universalHazards.Length)];
                            }
                            if (GameControllerBehavior.gameSessionOptions != null
                                && GameControllerBehavior.gameSessionOptions.awakenedMode
                                && UnityEngine.Random.Range(0f, 1f) <= awakenedHazardChance
                                && currentAwakenedHazardSet.Length > 0)
                            {
                                hspps[k].hazardToSpawn
                                    = currentAwakenedHazardSet[
                                        UnityEngine.Random.Range(0, currentAwakenedHazardSet.Length)];
                            }
                        }
                    }
                    Debug.Log("AIDM is creating " + hspps.Length + " hazards on this level chunk.");
                    HazardSpawnPointPair[] array3 = hspps;
                    foreach (HazardSpawnPointPair hspp in array3)
                    {
                        SpawnHazard(hspp);
                    }
                }
            }
            else
            {
                Debug.LogError(
                    "AIDMBehavior.GenerateAllHazardsForThisChunk() found no rock attached spawn points in the last loaded level chunk. No hazards will be spawned.");
            }
        }
        else
        {
            Debug.LogError(
                "AIDMBehavior.GenerateAllHazardsForThisChunk() was unable to find a non-null last loaded level chunk. No hazards will spawn.");
        }
    }

    void CheckForTimeTraveler(LevelStateHolder holder)
    {
        // && binds tighter than ||, so a time traveler comes either on a calm chunk (no enemies,
        // hazard rate not HIGH) with timeTravelerEventChance, or on any new chunk with
        // timeTravelerExtraChance; it appears 4 to 12 s later.
        if (holder.enemyRate == LevelEnemyRate.NONE && holder.hazardRate != LevelHazardRate.HIGH 
            && UnityEngine.Random.Range(0f, 1f) <= timeTravelerEventChance || UnityEngine.Random.Range(0f, 1f) <= timeTravelerExtraChance)
        {
            Debug.Log("Time traveler will spawn on this chunk!");
            StartCoroutine(SpawnTimeTraveler(4f, 12f, false));
        }
    }

    /// <summary>
    /// After a random wait, spawns a time traveler at a random TimeTravelerSpawnPoint; needsSaving
    /// sets forceGood before the network spawn.
    /// </summary>
    IEnumerator SpawnTimeTraveler(float minWaitTime, float maxWaitTime, bool needsSaving)
    {
        yield return new WaitForSeconds(UnityEngine.Random.Range(minWaitTime, maxWaitTime));
        TimeTravelerSpawnPoint[] array = FindObjectsOfType<TimeTravelerSpawnPoint>();
        int num = UnityEngine.Random.Range(0, array.Length);
        Vector3 position = array[num].transform.position;
        GameObject gameObject = Instantiate(timeTravelerPrefab, position, Quaternion.identity);
        TimeTravelerAI_Module component = gameObject.GetComponent<TimeTravelerAI_Module>();
        if (component != null && needsSaving)
        {
            component.forceGood = true;
        }
        NetworkServer.Spawn(gameObject);
    }

    /// <summary>
    /// Mid-game join handler: spawns the time traveler at the new player's position with
    /// introducingPlayer set.
    /// </summary>
    void IntroducePlayerWithTimeTraveler(GameObject newPlayer)
    {
        Debug.Log("MidGameJoining: Calling AIDMBehavior.IntroducePlayerWithTimeTraveler()");
        Vector3 position = newPlayer.transform.position;
        GameObject gameObject = Instantiate(timeTravelerPrefab, position, Quaternion.identity);
        TimeTravelerAI_Module component = gameObject.GetComponent<TimeTravelerAI_Module>();
        if (component != null)
        {
            component.introducingPlayer = true;
        }
        NetworkServer.Spawn(gameObject);
    }

    /// <summary>
    /// Mid-game leave handler: spawns the time traveler at a random spawn point with introducingBot
    /// set.
    /// </summary>
    void IntroduceBotWithTimeTraveler(GameObject playerWhoLeft)
    {
        Debug.Log("MidGameLeaving: Calling AIDMBehavior.IntroduceBotWithTimeTraveler()");
        Vector3 position;
        TimeTravelerSpawnPoint[] array = FindObjectsOfType<TimeTravelerSpawnPoint>();
        int num = UnityEngine.Random.Range(0, array.Length);
        position = array[num].transform.position;
        GameObject gameObject = Instantiate(timeTravelerPrefab, position, Quaternion.identity);
        TimeTravelerAI_Module component = gameObject.GetComponent<TimeTravelerAI_Module>();
        if (component != null)
        {
            component.introducingBot = true;
        }
        NetworkServer.Spawn(gameObject);
    }

    /// <summary>
    /// Swaps the current layer's biome for another choice of the same layer and destroys the
    /// non-boss exterior enemies: layer 1 draws from 1 to 3 again, calling itself until the draw
    /// differs, layer 2 toggles between 4 and 5 and layer 3 between 6 and 7. Layers 4 and 5 are
    /// left as they are. The new enemy sets load on the next Update through WaterLayerChange.
    /// </summary>
    public void ForceChangeWaterType()
    {
        if (currentWaterType == waterType1)
        {
            int num = UnityEngine.Random.Range(1, 4);
            if (num == currentWaterType)
            {
                ForceChangeWaterType();
                return;
            }
            NetworkwaterType1 = num;
            NetworkcurrentWaterType = waterType1;
            DestroyAllEnemiesAndHazardsNOW();
        }
        else if (currentWaterType == waterType2)
        {
            if (currentWaterType == 4)
            {
                NetworkwaterType2 = 5;
            }
            else
            {
                NetworkwaterType2 = 4;
            }
            NetworkcurrentWaterType = waterType2;
            DestroyAllEnemiesAndHazardsNOW();
        }
        else if (currentWaterType == waterType3)
        {
            if (currentWaterType == 6)
            {
                NetworkwaterType3 = 7;
            }
            else
            {
                NetworkwaterType3 = 6;
            }
            NetworkcurrentWaterType = waterType3;
            DestroyAllEnemiesAndHazardsNOW();
        }
    }

    /// <summary>
    /// After a 10 s delay, checks every 0.85 s outside caves whether the crew needs rescuing. A
    /// rescue is considered at crew damage of 0.85 or more, subHealth of 6 or less, or an average
    /// of crew and hull damage of 0.75 or more; it is granted with a 33% chance, which ends the
    /// loop, and a refusal adds a 30 s pause.
    /// </summary>
    IEnumerator CheckForNeedTimeTraveler()
    {
        yield return new WaitForSeconds(10f);
        while (!gaveTimeTravelerRescue)
        {
            if (!inCave)
            {
                int num = 0;
                // Counts 10 health per player as full, at least 1 so the division is never by
                // zero: 3 players with 4 health left in total give (30 - 4) / 30 ≈ 0.87.
                int num2 = Mathf.Max(10 * NetworkManagerBehavior.allPlayersInGame.Count, 1);
                for (int num3 = 0; num3 < NetworkManagerBehavior.allPlayersInGame.Count; num3++)
                {
                    if (NetworkManagerBehavior.allPlayersInGame[num3] != null
                        && NetworkManagerBehavior.allPlayersInGame[num3].GetComponent<PlayerIdentification>() != null)
                    {
                        num += NetworkManagerBehavior.allPlayersInGame[num3].GetComponent<PlayerIdentification>()
                            .health;
                    }
                }
                float num4 = (float)(num2 - num) / num2;
                float value = (GameControllerBehavior.subStats.maxSubHealth - GameControllerBehavior.subStats.subHealth) /
                    Mathf.Max((float)GameControllerBehavior.subStats.maxSubHealth, 1f);
                float num5 = Mathf.Clamp01(value);
                float num6 = (num4 + num5) / 2f;
                if (num4 >= 0.85f || GameControllerBehavior.subStats.subHealth <= 6 || num6 >= 0.75f)
                {
                    if (UnityEngine.Random.Range(0f, 1f) <= 0.33f)
                    {
                        gaveTimeTravelerRescue = true;
                        StartCoroutine(SpawnTimeTraveler(0.1f, 1f, true));
                        Debug.Log("Saving crew with time traveler now!");
                    }
                    else
                    {
                        Debug.Log("Time traveler refused to save crew this time. You are abandoned!");
                        yield return new WaitForSeconds(30f);
                    }
                }
            }
            yield return new WaitForSeconds(0.85f);
        }
    }

    void ClearSpawnedEnemies()
    {
        spawnedEnemies.Clear();
    }

    void ClearEnemiesAttacking()
    {
        enemiesAttacking.Clear();
    }

    void ClearSpawnedHazards()
    {
        spawnedHazards.Clear();
    }

    void ClearLevelStates()
    {
        levelStatesInWaterLayer.Clear();
    }

    /// <summary>
    /// Seeds index 0 with a NORMAL state for the first chunk of each layer; on reset it runs right
    /// after ClearLevelStates.
    /// </summary>
    void InitializeFirstLevelState()
    {
        LevelStateHolder levelStateHolder = new LevelStateHolder();
        levelStateHolder.enemyRate = LevelEnemyRate.NORMAL;
        levelStateHolder.hazardRate = LevelHazardRate.NORMAL;
        levelStatesInWaterLayer.Add(levelStateHolder);
    }

    /// <summary>
    /// Destroys over the network every ExteriorEnemyNetworking object without a BossNameBehavior,
    /// so a boss survives a forced biome change.
    /// </summary>
    void DestroyAllEnemiesAndHazardsNOW()
    {
        ExteriorEnemyNetworking[] array = FindObjectsOfType<ExteriorEnemyNetworking>();
        foreach (ExteriorEnemyNetworking exteriorEnemyNetworking in array)
        {
            if (exteriorEnemyNetworking.gameObject != null
                && exteriorEnemyNetworking.gameObject.GetComponent<BossNameBehavior>() == null)
            {
                NetworkServer.Destroy(exteriorEnemyNetworking.gameObject);
            }
        }
    }

    void ResetCreatedCivEntrance()
    {
        createdCivEntrance = false;
    }

    /// <summary>
    /// Pre-boss chunk handler; the coroutine waits a frame, then places one civilization entrance
    /// at the static civilization spawn point if one exists. The flag is checked again after the
    /// wait, so two queued coroutines still create only one entrance.
    /// </summary>
    void CheckForGeneratecivEntrance()
    {
        if (!createdCivEntrance)
        {
            StartCoroutine(GenerateCivEntrance());
        }
    }

    IEnumerator GenerateCivEntrance()
    {
        yield return null;
        if (CivilizationSpawnPointBehavior.staticSpawnPoint != null && !createdCivEntrance)
        {
            createdCivEntrance = true;
            SpawnCave(CivilizationSpawnPointBehavior.staticSpawnPoint.transform.position,
                CivilizationSpawnPointBehavior.staticSpawnPoint.zRotationValue, CaveBehavior.CaveType.CIVILIZATION);
        }
    }

    /// <summary>
    /// First waits twice the interval (60 s by default), then each interval rolls
    /// shamblerSpawnChance and tries a shambler unless the submarine is within the last two chunks;
    /// it stops once the game is over.
    /// </summary>
    IEnumerator SpawnShamblerAtIntervals()
    {
        yield return new WaitForSeconds(timeBetweenShamblerEvaluation * 2f);
        while (!NetworkManagerBehavior.gameOverFired)
        {
            if (UnityEngine.Random.Range(0f, 1f) <= shamblerSpawnChance
                && GameControllerBehavior.exteriorLevelGenerator.arrayPosition
                < GameControllerBehavior.exteriorLevelGenerator.levelLength - 2)
            {
                SpawnShambler();
            }
            yield return new WaitForSeconds(timeBetweenShamblerEvaluation);
        }
    }

    bool SpawnShambler()
    {
        // Skips when a ShamblerDimension exists or more than one ShamblerBehavior is present; it
        // also gives up when no living crew member or no spawn point (a zero vector) is found. The
        // target object, if any, is set before the network spawn.
        bool flag = FindObjectOfType<ShamblerDimension>() != null || FindObjectsOfType<ShamblerBehavior>().Length > 1;
        if (flag)
        {
            return false;
        }
        GameObject gameObject = PickShamblerVictim();
        if (gameObject == null)
        {
            return false;
        }
        Vector2GOPair vector2GOPair = PickBestSpawnPointForShamblerVictim(gameObject);
        if (vector2GOPair.vec == default(Vector2))
        {
            return false;
        }
        GameObject gameObject2 = Instantiate(shamblerPrefab, vector2GOPair.vec, Quaternion.identity);
        ShamblerBehavior component = gameObject2.GetComponent<ShamblerBehavior>();
        component.netObjectToDestroyOnArrival = vector2GOPair.go;
        NetworkServer.Spawn(gameObject2);
        return true;
    }

    /// <summary>
    /// Copies crewMembers, removes those with a dead body and picks one of the rest at random;
    /// returns null when none remain.
    /// </summary>
    GameObject PickShamblerVictim()
    {
        GameObject result = null;
        List<GameObject> list = new List<GameObject>(NetworkManagerBehavior.crewMembers);
        foreach (SkeletonBehavior deadBody in NetworkManagerBehavior.deadBodies)
        {
            if (deadBody.myPlayer != null)
            {
                list.Remove(deadBody.myPlayer);
            }
        }
        if (list.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, list.Count);
            result = list[index];
        }
        return result;
    }

    /// <summary>
    /// Returns a zero vector, which SpawnShambler treats as no spawn, for a disarmed NPC or a
    /// player who is incapacitated or brigged. Below y = 50 it picks the nearest BreakZone-tagged
    /// object with no target object; at or above 50 it picks the nearest interior enemy, ragdoll or
    /// lair guardian also at or above 50, which becomes the object destroyed on arrival, provided
    /// it has a NetworkIdentity.
    /// </summary>
    Vector2GOPair PickBestSpawnPointForShamblerVictim(GameObject victim)
    {
        Vector2GOPair result = new Vector2GOPair(Vector2.zero, null);
        bool flag = victim.GetComponent<NPC_Module_AI>() != null;
        bool flag2 = false;
        if (flag)
        {
            NPC_Module_AI component = victim.GetComponent<NPC_Module_AI>();
            flag2 = component.GetDisarmed();
        }
        else
        {
            MoveCharacter component2 = victim.GetComponent<MoveCharacter>();
            flag2 = component2.incapacitatedByAffliction || component2.incapacitatedByEnemy || component2.brigged;
        }
        if (flag2)
        {
            return result;
        }
        bool flag3 = victim.transform.position.y < 50f;
        if (flag3)
        {
            GameObject[] array = GameObject.FindGameObjectsWithTag("BreakZone");
            Vector2 vec = Vector2.zero;
            // The starting best distance is 1000 squared, so objects 1000 units or more away are
            // ignored and, if nothing is closer, the zero vector remains.
            float num = 1000000f;
            foreach (GameObject gameObject in array)
            {
                float sqrMagnitude = ((Vector2)(victim.transform.position - gameObject.transform.position)).sqrMagnitude;
                if (sqrMagnitude < num)
                {
                    num = sqrMagnitude;
                    vec = gameObject.transform.position;
                }
            }
            result = new Vector2GOPair(vec, result.go);
        }
        else
        {
            InteriorEnemyDamageController[] array3 = FindObjectsOfType<InteriorEnemyDamageController>();
            InteriorEnemyRagDollBehavior[] array4 = FindObjectsOfType<InteriorEnemyRagDollBehavior>();
            LairGuardianBossBehavior component2 = FindObjectOfType<LairGuardianBossBehavior>();
            List<GameObject> list = new List<GameObject>();
            foreach (InteriorEnemyDamageController interiorEnemyDamageController in array3)
            {
                if (interiorEnemyDamageController.transform.position.y >= 50f)
                {
                    list.Add(interiorEnemyDamageController.gameObject);
                }
            }
            foreach (InteriorEnemyRagDollBehavior interiorEnemyRagDollBehavior in array4)
            {
                if (interiorEnemyRagDollBehavior.transform.position.y >= 50f)
                {
                    list.Add(interiorEnemyRagDollBehavior.gameObject);
                }
            }
            if (component2 != null)
            {
                list.Add(component2.gameObject);
            }
            if (list.Count > 0)
            {
                // nearestObject starts at list[0] but nearestPosition stays zero unless a
                // candidate is within 1000 units, so a lone distant candidate also yields no
                // spawn.
                GameObject nearestObject = list[0];
                float nearestSqrDistance = 1000000f;
                Vector2 nearestPosition = default(Vector2);
                foreach (GameObject item in list)
                {
                    float sqrDistance = ((Vector2)(victim.transform.position - item.transform.position)).sqrMagnitude;
                    if (sqrDistance < nearestSqrDistance)
                    {
                        nearestObject = item;
                        nearestSqrDistance = sqrDistance;
                        nearestPosition = item.transform.position;
                    }
                }
                if (nearestObject.GetComponent<NetworkIdentity>() != null)
                {
                    result = new Vector2GOPair(nearestPosition, nearestObject);
                }
            }
        }
        return result;
    }
}
