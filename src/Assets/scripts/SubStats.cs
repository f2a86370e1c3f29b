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
    public AudioSource subAlarmInterior;
    public AudioSource subAlarmExterior;
    public float maxAlarmSoundVolume = 0.7f;
    bool subExploded = false;

    int globalDepth;
    bool maxedDepth = false;
    [SerializeField]
    [Range(0, 1)]
    [SyncVar]
    public int subLightsPower;
    [SerializeField]
    [Range(0, 3)]
    [SyncVar]
    public int subWeaponsPower;
    [SerializeField]
    [Range(0, 3)]
    [SyncVar(hook = "SetSubEnginePower")]
    public int subEnginePower;
    [SerializeField]
    [Range(0, 3)]
    [SyncVar]
    public int subShieldsPower;
    [SerializeField]
    public float subSpeed;
    [SyncVar]
    [Range(0, 4)]
    [SerializeField]
    public int subPower = 4;
    //HEALTH
    [SyncVar(hook = "SetSubHealth")]
    public int subHealth = 50;
    public int subHealthCheat = 70;
    [SyncVar]
    public int maxSubHealth = 50;
    [SyncVar]
    public bool subIsBeingGrabbed;
    [SyncVar]
    public float currentMaxDepthTraveled;
    [SyncVar]
    public float totalDepthTraveled;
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
    public int maxEngineUpgrades;
    public int maxCannonRotationUpgrades;
    public int maxShieldRechargeUpgrades;
    public int maxHullUpgrades;
    public int maxFireRateUpgrades;
    public int maxEMPDamageUpgrades;
    public int maxFuelUpgrades;
    public int maxMaxShieldUpgrades;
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

    [RangeAttribute(0, 0.1f)]
    public float boostJuiceDrainRate = 0.5f;
    public float boostJuice = 100;
    [SyncVar]
    public float maxBoostJuice = 100;

    public int upgradeRate = 2;
    public Stopwatch hostStopwatch;
    Stopwatch cheatStopwatch;
    [SyncVar]
    public double syncTimerSeconds;
    bool foundSubmarine;
    bool foundCannon;
    bool foundShield;
    bool isServerOriginal;
    public bool canCountToExplode;
    public float explodeCountdownTimer = 5f;

    public static int totalAmmo;
    public static List<TorpedoDispenserBehavior> torpedoDispensers;

    public const int BREAK = 1;
    public const int DENT = 2;

    public static bool devMode
    {
        get { return _devMode || Application.isEditor; }
        set { _devMode = value; }
    }
    private static bool _devMode = false;

    private void Awake()
    {
        torpedoDispensers = new List<TorpedoDispenserBehavior>();

        GameControllerBehavior.subStats = this;

        hostStopwatch = new Stopwatch();
        cheatStopwatch = new Stopwatch();

        cheatStopwatch.Start();

        StartCoroutine(SetDepthStat());
    }

    void Start()
    {
        isServerOriginal = isServer;

        NetworkManagerBehavior.OnGameOver += PoolCurrentDepthToTotal;
        NetworkManagerBehavior.OnGameOver += ExplodeSubmarine;
        NetworkManagerBehavior.OnGameEnd += ResetAllStatics;

        if (isServerOriginal)
        {
            ExteriorLevelGeneratorBehavior.ResetExteriorLevel += PoolCurrentDepthToTotal;
            ExteriorEnemyHealth.OnBossKilled += CheckForStopTimer;
            StartCoroutine(UpdateStopwatchSecondsForClients());
        }

        globalDepth = GlobalStats.globalDepth;

        AdjustMaxUpgrades();        
    }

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

    void OnDisable()
    {
        CancelInvoke();
        StopAllCoroutines();
    }

    public override void OnStartServer()
    {
        base.OnStartServer();

        StartCoroutine(ServerWaitForSubThenSetStats());
    }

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

    void ResetAllStatics()
    {
        devMode = false;
        totalAmmo = 0;

        if (torpedoDispensers != null)
        {
            torpedoDispensers.Clear();
        }
    }

    IEnumerator UpdateStopwatchSecondsForClients()
    {
        while (isServer)
        {
            syncTimerSeconds = cheatStopwatch.Elapsed.TotalSeconds;

            yield return new WaitForSeconds(1);
        }
    }

    void Update()
    {
        UpdateMaxDepth();

        GetAllAmmo();

        maxBoostJuice = 100 + (numFuelUpgrades * 20);
        MoveSubmarine moveSubmarine = null;

        if (GameControllerBehavior.submarine != null)
        {
            moveSubmarine = GameControllerBehavior.submarine.GetComponent<MoveSubmarine>();
        }

        if (!AIDMBehavior.inCave && boostJuice > 0 && subEnginePower > 0 && moveSubmarine != null && moveSubmarine.boosting)
        {
            float modifier = 1f;

            if (GameControllerBehavior.gameSessionOptions.customGame)
            {
                modifier = GameControllerBehavior.gameSessionOptions.fuelConsumptionModifier;
            }

            float drain = boostJuiceDrainRate * 256 * Time.deltaTime * modifier;

            boostJuice -= drain;
        }

        if (subHealth <= 10)
        {
            if (subHealth <= 0)
            {
                canCountToExplode = true;
                GameControllerBehavior.canEarnCloseCallCheevo = true;
            }

            if (canCountToExplode)
            {
                explodeCountdownTimer -= Time.deltaTime;
            }

            if (subAlarmInterior.volume < maxAlarmSoundVolume)
            {
                subAlarmInterior.volume = Mathf.Lerp(subAlarmInterior.volume, maxAlarmSoundVolume, Time.deltaTime * 5f);
                subAlarmExterior.volume = Mathf.Lerp(subAlarmExterior.volume, maxAlarmSoundVolume, Time.deltaTime * 5f);
            }
        }

        else
        {
            explodeCountdownTimer = 5;
            canCountToExplode = false;

            if (subAlarmInterior.volume > 0)
            {
                subAlarmInterior.volume = Mathf.Lerp(subAlarmInterior.volume, 0, Time.deltaTime * 5f);
                subAlarmExterior.volume = Mathf.Lerp(subAlarmExterior.volume, 0, Time.deltaTime * 5f);
            }

            if (GameControllerBehavior.canEarnCloseCallCheevo)
            {
                GameControllerBehavior.canEarnCloseCallCheevo = false;
                GameControllerBehavior.achievementManager.UnlockAchievement("CloseCall");
            }
        }

        if (isServerOriginal)
        {
            if (devMode)
            {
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

                if (Input.GetKeyDown(KeyCode.Delete))
                {
                    subHealth = 0;
                    subHealthCheat = 20;
                }
            }
        }
    }

    void SetSubEnginePower(int enPower)
    {
        subEnginePower = enPower;

        if (enPower > 0 && isServer && !hostStopwatch.IsRunning)
        {
            hostStopwatch.Start();
        }
    }

    void GetAllAmmo()
    {
        if (torpedoDispensers.Count > 0)
        {
            totalAmmo = 0;

            foreach (TorpedoDispenserBehavior td in torpedoDispensers)
            {
                if (td != null)
                {
                    totalAmmo += td.numTorpedoes;
                }
            }
        }
    }

    void UpdateMaxDepth()
    {
        GameObject submarine = GameControllerBehavior.submarine;

        if (submarine != null)
        {
            if (Mathf.Abs(submarine.transform.position.y) > currentMaxDepthTraveled)
            {
                currentMaxDepthTraveled = Mathf.Abs(submarine.transform.position.y);

                if (currentMaxDepthTraveled > globalDepth && !maxedDepth)
                {
                    GameObject.Find("NewDepthText").GetComponent<Animator>().SetTrigger("Enable");
                    GameControllerBehavior.activityLog.AddLog("New Depth Record!", Color.yellow, 10);
                    maxedDepth = true;
                }

                GameControllerBehavior.achievementManager.SetDepth(currentMaxDepthTraveled);

                if (currentMaxDepthTraveled > 20000)
                {
                    GameControllerBehavior.achievementManager.UnlockAchievement("Leagues");
                }
            }
        }
    }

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

    Vector3 PickBreakOrDentPosition()
    {
        Vector3 randomPos = Vector3.zero;

        GameObject[] breakZones = GameObject.FindGameObjectsWithTag("BreakZone");
        int randomIndex = UnityEngine.Random.Range(0, breakZones.Length);
        GameObject breakZone = breakZones[randomIndex];
        BoxCollider2D col = breakZone.GetComponent<BoxCollider2D>();

        float minX = col.bounds.min.x;
        float minY = col.bounds.min.y;

        float maxX = col.bounds.max.x;
        float maxY = col.bounds.max.y;

        float randX = UnityEngine.Random.Range(minX, maxX);
        float randY = UnityEngine.Random.Range(minY, maxY);

        randomPos = new Vector3(randX, randY, 0);

        return randomPos;
    }

    public void MakeBreakOrDent(int breakOrDentConstant, bool cameraShake, int initialBreakHealth)
    {
        if (isServer && subHealth > 0)
        {
            Vector3 breakPos = PickBreakOrDentPosition();

            if (breakOrDentConstant == BREAK)
            {
                GameObject newBreak = Instantiate(breakPrefab, breakPos, Quaternion.identity) as GameObject;
                BreakBehavior breakBehavior = newBreak.GetComponent<BreakBehavior>();

                if (initialBreakHealth > 0)
                {
                    breakBehavior.health = initialBreakHealth;
                }

                NetworkServer.Spawn(newBreak);
            }

            else if (breakOrDentConstant == DENT)
            {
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

    void ExplodeSubmarine()
    {
        subExploded = true;

        if (subHealth <= 0)
        {
            GameObject submarine = GameControllerBehavior.submarine;
            submarine.GetComponent<SpriteRenderer>().enabled = false;

            Rigidbody2D rb2d = submarine.GetComponent<Rigidbody2D>();
            rb2d.velocity = Vector2.zero;
            rb2d.angularVelocity = 0;

            InteriorCameraBehavior.ZoomOut(true);

            SpriteRenderer[] allChildrenSprites = submarine.GetComponentsInChildren<SpriteRenderer>();

            foreach (SpriteRenderer sr in allChildrenSprites)
            {
                sr.enabled = false;
            }

            TurnOffAllPower();

            if (GameControllerBehavior.cannon != null)
            {
                GameObject cannon = GameControllerBehavior.cannon;
                cannon.GetComponent<SpriteRenderer>().enabled = false;
            }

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

    void TurnOffAllPower()
    {
        subLightsPower = 0;
        subShieldsPower = 0;
        subEnginePower = 0;
        subWeaponsPower = 0;
    }

    void PoolCurrentDepthToTotal()
    {
        totalDepthTraveled = totalDepthTraveled + currentMaxDepthTraveled;
        StartCoroutine(ResetCurrentMaxDepthTraveled());
    }

    IEnumerator ResetCurrentMaxDepthTraveled()
    {
        yield return new WaitForSeconds(2);
        currentMaxDepthTraveled = 0;
    }

    void CheckForStopTimer()
    {
        if (GameControllerBehavior.AIDM.currentWaterType == GameControllerBehavior.AIDM.waterType4)
        {
            hostStopwatch.Stop();
        }
    }

    void SetSubHealth(int newHealth)
    {
        if (!isServer)
        {
            subHealth = newHealth;
            subHealthCheat = subHealth + 20;
        }
    }

    public void ApplyHullUpgrade()
    {
        subHealth += 5;
        subHealthCheat = subHealth + 20;
        maxSubHealth += 5;

        numHullUpgrades += 1;
    }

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

                    numCannonRotationUpgrades = -2;
                    numEngineUpgrades = -2;
                    numFireRateUpgrades = -2;
                    numShieldRechargeUpgrades = -2;
                    numEMPDamageUpgrades = 0;
                    numFuelUpgrades = -2;
                    numMaxShieldUpgrades = -2;
                    lightUpgrade = false;
                    EMPRechargeUpgrade = false;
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

            if (GameControllerBehavior.gameSessionOptions.customGame)
            {
                subHealth = GameControllerBehavior.gameSessionOptions.startingSubHealth;
                maxSubHealth = GameControllerBehavior.gameSessionOptions.startingSubHealth;
                subHealthCheat = subHealth + 20;
            }
        }
    }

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
}
