/*
 * Decides and spawns a cave's enemies, treasure and decorations from shared seeded randomness.
 * Pre_CaveGeneration, or BeginCavePopulation through InvokeCavePopulation, sets the water type and
 * draws the cave's total enemy and treasure budgets. GetProportions then splits each chunk's spawn
 * points among the three kinds and draws those budgets down, and SpawnEnemies, SpawnTreasure and
 * SpawnDecorations fill the points. SpawnTreasure builds a prefab pool once from the players'
 * health, ammo, items and fuel, hands out its entries point by point, and places the upgrade crate
 * once. Spawned objects are kept in lists so the server can destroy them over the network when the
 * component is disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

public partial class CavePopulatorBehavior : MonoBehaviour {

    /// <summary>
    /// Percent chances from 0 to 100, divided by 100 in GetProportions and compared with
    /// NextDouble; the whole-chunk rolls are tried in the order enemies, treasure, decoration.
    /// </summary>
    public int allEnemyChunkPercentChance = 10; //All spawn locs become enemies
    public int allTreasureChunkPercentChance = 5; //All spawn locs become treasure
    public int allDecorationChunkPercentChance = 15; //All spawn locs become decoration
    /// <summary>
    /// Copied from CaveGenerationAdvisorBehavior by Pre_CaveGeneration or BeginCavePopulation;
    /// until then it is 0, which GetDecorations sends to its default set.
    /// </summary>
    int waterType;
    public int minimumEnemyCount;
    public int maxEnemyCount;
    public int minimumTreasureCount;
    public int maxTreasureCount;
    /// <summary>
    /// Remaining enemy and treasure budgets for the cave, set once per generation and reduced by
    /// every GetProportions call, which never hands out more than remains.
    /// </summary>
    public int enemyCount;
    public int treasureCount;
    public int decorCount;

    public List<GameObject> decoratorSpawnPoints = new List<GameObject>();
    public List<GameObject> enemySpawnPoints = new List<GameObject>();
    public List<GameObject> treasureSpawnPoints = new List<GameObject>();

    int randomSpawn, randomEnemy, randomTreasure, randomDeco;

    bool createdEnemies;
    bool createdTreasure;
    bool calledSpawnEnemies;
    bool calledSpawnTreasure;

    bool isServerOriginal;

    /// <summary>
    /// Instances made on the server, kept so OnDisable can destroy them over the network and the
    /// Spawn...OverNetwork methods can send them.
    /// </summary>
    List<GameObject> instantiatedEnemies = new List<GameObject>();
    List<GameObject> instantiatedTreasure = new List<GameObject>();

    public GameObject[] atlanticEnemies, arcticEnemies, stormyEnemies, darkEnemies, barnacleEnemies, volcanicEnemies, jellyEnemies, gigerEnemies, prehistoricEnemies, finalEnemies, mudGiantEnemies;
    public GameObject[] atlanticDeco, arcticDeco, stormyDeco, darkDeco, barnacleDeco, volcanicDeco, jellyDeco, gigerDeco, prehistoricDeco, finalDeco, mudGiantDeco;
    public GameObject[] batteryPrefabs, potionBarrelPrefabs, barrelPrefabs, fuelBarrelPrefabs, rubblePrefabs, awakenedModeRubblePrefabs, goldPrefabs, treasureChestPrefabs, upgradeCrate;
    public GameObject mudGiantHeart;

    GameObject[] enemies;
    GameObject[] decorations;
    GameObject chosenEnemy;
    GameObject chosenTreasure;
    /// <summary>
    /// Pool of treasure prefabs built by Pre_TreasureShit; SpawnTreasure removes each entry it
    /// places, so the pool only shrinks.
    /// </summary>
    List<GameObject> reactiveTreasureSpawns;
    /// <summary>
    /// Created only on the server in Awake, so SpawnDecorations depends on the server path having
    /// run.
    /// </summary>
    List<GameObject> allSpawnedDecorations;

    /// <summary>
    /// On the server, scales the configured enemy range by the crew size with a floor of two, then
    /// adds one: a value of 3 with four crew members becomes 3 * 4 + 1 = 13. Pre_CaveGeneration
    /// later rederives the minimum from the scaled maximum. The loaded-cave coroutine starts on
    /// every peer.
    /// </summary>
    private void Awake()
    {
        isServerOriginal = NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer;

        if (isServerOriginal)
        {
            minimumEnemyCount = Mathf.RoundToInt(minimumEnemyCount * Mathf.Max(2, NetworkManagerBehavior.crewMembers.Count));
            maxEnemyCount = Mathf.RoundToInt(maxEnemyCount * Mathf.Max(2, NetworkManagerBehavior.crewMembers.Count));

            minimumEnemyCount++;
            maxEnemyCount++;

            createdEnemies = false;
            createdTreasure = false;
            calledSpawnEnemies = false;
            calledSpawnTreasure = false;

            allSpawnedDecorations = new List<GameObject>();
        }

        StartCoroutine(WaitThenSendCaveLoaded());
    }

    /// <summary>
    /// Gives each non-null point one decoration picked from the set for the current waterType,
    /// instantiates it at the point, records it for ServerDestroyAllDecorations and spawns it on
    /// the network. Null points are skipped without drawing from rand, so they do not shift later
    /// picks. The set must hold at least one prefab.
    /// </summary>
    public void SpawnDecorations(List<GameObject> points, System.Random rand)
    {

        decorations = GetDecorations();

        foreach (GameObject p in points)
        {
            if (p != null)
            {
                randomDeco = rand.Next(0, decorations.Length);

                GameObject g = decorations[randomDeco];
                GameObject deco = Instantiate(g, p.transform.position, Quaternion.identity);

                allSpawnedDecorations.Add(deco);

                NetworkManagerBehavior.myPlayerNetworking.ServerSpawnSingleObject(deco);
            }
        }

    }

    /// <summary>
    /// Server-side counterpart of SpawnDecorations, acting on every decoration recorded since
    /// Awake.
    /// </summary>
    public void ServerDestroyAllDecorations()
    {
        NetworkManagerBehavior.myPlayerNetworking.DestroyAllCaveDecorations(allSpawnedDecorations);
    }

    /// <summary>
    /// Maps waterType 1 to 11 onto the eleven decoration sets by number; any other value, including
    /// the unset 0, falls back to the Atlantic set.
    /// </summary>
    GameObject[] GetDecorations()
    {
        switch (waterType)
        {
            case 1:
                return atlanticDeco;
            case 2:
                return arcticDeco;
            case 3:
                return stormyDeco;
            case 4:
                return darkDeco;
            case 5:
                return barnacleDeco;
            case 6:
                return volcanicDeco;
            case 7:
                return jellyDeco;
            case 8:
                return gigerDeco;
            case 9:
                return prehistoricDeco;
            case 10:
                return finalDeco;
            case 11:
                return mudGiantDeco;
            default:
                return atlanticDeco;
        }
    }

    /// <summary>
    /// Each point gets one enemy prefab picked from GetEnemySet, made through the network manager's
    /// MakeCaveEnemy at the point and recorded for later destruction, and then the point object is
    /// deactivated. Unlike SpawnDecorations, points are not checked for null. The set is looked up
    /// from CaveGenerationAdvisorBehavior.waterType on every point, not from the cached waterType
    /// field.
    /// </summary>
    public void SpawnEnemies(List<GameObject> points, System.Random rand)
    {

        foreach (GameObject p in points)
        {

            GameObject[] enemySet = GetEnemySet();

            int randomEnemy = rand.Next(0, enemySet.Length);

            chosenEnemy = enemySet[randomEnemy];
            GameObject enem = NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().MakeCaveEnemy(chosenEnemy, p.transform.position);
            instantiatedEnemies.Add(enem);
            p.SetActive(false);

        }

    }

    /// <summary>
    /// Locks for the run-once steps around SpawnTreasure; each pairs with a did... flag that is
    /// checked both outside and inside the lock.
    /// </summary>
    object preTreasureLock = new object();
    object postTreasureLock = new object();

    /// <summary>
    /// The pool is built at most once, behind a double-checked lock on didPreTreasureShit, so
    /// several chunks can call this while only the first builds it. Each point then takes a random
    /// remaining pool entry and removes it, so no entry is placed twice. Example: a pool of 3 and 5
    /// points; the first three points each get an entry, and for the last two rand.Next(0, 0)
    /// returns 0, which fails the index test, so they get nothing. The one-time steps use seed
    /// rather than rand.
    /// </summary>
    public List<GameObject> SpawnTreasure(List<GameObject> points, System.Random rand, int seed)
    {

        if (!didPreTreasureShit)
        {
            lock (preTreasureLock)
            {
                if (!didPreTreasureShit)
                {
                    Pre_TreasureShit(seed);
                }
            }
        }

        List<GameObject> convertedPoints = new List<GameObject>();

        foreach (GameObject p in points)
        {
            int randomTreasure = rand.Next(0, reactiveTreasureSpawns.Count);

            if (randomTreasure < reactiveTreasureSpawns.Count)
            {
                if (reactiveTreasureSpawns.Count > 0)
                {
                    chosenTreasure = reactiveTreasureSpawns[randomTreasure];
                    reactiveTreasureSpawns.Remove(chosenTreasure);
                    GameObject tre = NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().MakeCaveTreasure(chosenTreasure, p.transform.position);
                    instantiatedTreasure.Add(tre);
                }
                else
                {
                    convertedPoints.Add(p);
                }
            }
            
            
        }

        // The upgrade crate is placed once, at the end of the first call, after that call's points
        // are filled.
        if (!didPostTreasureShit)
        {
            lock (postTreasureLock)
            {
                if (!didPostTreasureShit)
                {
                    Post_TreasureShit(seed);
                }
            }
        }

        return convertedPoints;
    }

    /// <summary>
    /// Places one upgrade crate at the scene object named obj_UpgradeCrateSpawnPoint, if it exists.
    /// A fresh Random from seed picks the crate, so the same seed always picks the same one, and
    /// the index is drawn even when the heart is used. waterType below 11 uses upgradeCrate; 11 or
    /// above, the value GetDecorations maps to the mud giant sets, places mudGiantHeart. The flag
    /// is set even when no spawn point is found, so the search is not repeated.
    /// </summary>
    void Post_TreasureShit(int seed)
    {
        System.Random localRandom = new System.Random(seed);

        GameObject upgradeCratePoint = GameObject.Find("obj_UpgradeCrateSpawnPoint");
        if (upgradeCratePoint != null)
        {
            int chosenCrate = localRandom.Next(0, upgradeCrate.Length);
            GameObject chestObject = null;

            if (waterType < 11)
            {
                chestObject = upgradeCrate[chosenCrate];
            }
            else
            {
                chestObject = mudGiantHeart;
            }

            GameObject upgradeCrt = NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().MakeCaveTreasure(chestObject, upgradeCratePoint.transform.position);
            instantiatedTreasure.Add(upgradeCrt);
        }

        didPostTreasureShit = true;
    }

    /// <summary>
    /// Splits one chunk's numSpawnCount points into enemies, treasure and decorations and takes
    /// them from the remaining budgets; the three parts always add up to numSpawnCount. Because of
    /// short-circuit evaluation the enemy roll is made only while enemies remain and the treasure
    /// roll only while treasure remains, so how many NextDouble draws come from rand depends on the
    /// budgets.
    /// </summary>
    public CaveChunkBehavior.Proportions GetProportions(int numSpawnCount, System.Random rand)
    {
        CaveChunkBehavior.Proportions result = new CaveChunkBehavior.Proportions();

        // Whole-enemy chunk: with 6 points and 2 enemies left, 2 become enemies and 4 become
        // decorations.
        if (enemyCount > 0 && rand.NextDouble() < allEnemyChunkPercentChance / 100d)
        {
            result.enemies = Mathf.Min(numSpawnCount, enemyCount);
            result.decorations = numSpawnCount - result.enemies;

            enemyCount -= result.enemies;

            return result;
        }

        if (treasureCount > 0 && rand.NextDouble() < allTreasureChunkPercentChance / 100d)
        {
            result.treasure = Mathf.Min(numSpawnCount, treasureCount);
            result.decorations = numSpawnCount - result.treasure;

            treasureCount -= result.treasure;

            return result;
        }

        if (rand.NextDouble() < allDecorationChunkPercentChance / 100d)
        {
            result.decorations = numSpawnCount;
            return result;
        }

        // Otherwise 15% goes to decorations and 85% is split between treasure and enemies by their
        // remaining budgets; with both budgets at 0, treasure gets 0 and the enemy cap below moves
        // every other point to decorations.
        float decorProportion = 0.15f;
        float treasureProportion = (treasureCount + enemyCount) > 0 ? .85f * ((float)treasureCount / (float)(treasureCount + enemyCount)) : 0f;

        // Example: 10 points with 2 treasure and 6 enemies left gives treasureProportion 0.85 * 2
        // / 8 = 0.2125, so decorations (int)1.5 = 1, treasure (int)2.125 = 2 and enemies 7; the
        // cap turns the extra enemy into a decoration, ending at 2/2/6 with both budgets at 0.
        result.decorations = (int)(numSpawnCount * decorProportion);
        result.treasure = (int)(numSpawnCount * treasureProportion);
        result.enemies = numSpawnCount - result.decorations - result.treasure;

        // Any excess over a budget is moved to decorations, keeping the total while spending no
        // more than remains.
        if (result.treasure > treasureCount)
        {
            result.decorations += result.treasure - treasureCount;
            result.treasure = treasureCount;
        }

        if (result.enemies > enemyCount)
        {
            result.decorations += result.enemies - enemyCount;
            result.enemies = enemyCount;
        }
        
        enemyCount -= result.enemies;
        treasureCount -= result.treasure;

        return result;
    }

    object preCaveGenerationLock = new object();

    /// <summary>
    /// Runs its body once per component, behind a double-checked lock on didPreCaveGeneration. It
    /// rederives the minimum enemy count and the treasure range from maxEnemyCount, scales the
    /// ranges by the expected chunk duplication, and draws the budgets from the shared
    /// CaveGenerationAdvisorBehavior.random after reseeding it. Example: maxEnemyCount 13 gives
    /// minimumEnemyCount 7, maxTreasureCount 7 and minimumTreasureCount ceil(4.9) = 5.
    /// </summary>
    public void Pre_CaveGeneration()
    {
        if (!didPreCaveGeneration)
        {
            lock (preCaveGenerationLock)
            {
                if (!didPreCaveGeneration)
                {
                    minimumEnemyCount = Mathf.CeilToInt(maxEnemyCount * 0.5f);
                    maxTreasureCount = minimumEnemyCount;
                    minimumTreasureCount = Mathf.CeilToInt(maxTreasureCount * 0.7f);

                    // With 20 spawned chunks numDuplicates is 4, so the example ranges draw
                    // enemies from 28 to 55 and treasure from 20 to 31.
                    float scalar = CaveGenerationAdvisorBehavior.spawnedChunks.Count;

                    // This is a very hard thing to anticipate - if there are N chunks, how many times has each chunk been duplicated?
                    float numDuplicates = (float)scalar / 5f;

                    // Every run of this block or of BeginCavePopulation moves the shared seed a
                    // further 12345 before reseeding.
                    CaveGenerationAdvisorBehavior.seed += 12345;

                    // Later, when we generate chunk.cs, we will generate random numberes from CaveGenerationAdvisorBehavior.seed
                    // We must ensure that those numbers match whatever we generate in BeginCavePopulation. Thus, we must reset
                    // the random number generator back to the original seed for consistency.

                    CaveGenerationAdvisorBehavior.random = new System.Random(CaveGenerationAdvisorBehavior.seed);


                    // Overwrite values with our own generation set
                    if (CaveGenerationAdvisorBehavior.waterType != (int)GlobalStats.WaterType.MudGiant)
                    {
                        enemyCount = CaveGenerationAdvisorBehavior.random.Next((int)(minimumEnemyCount * numDuplicates), (int)((maxEnemyCount + 1) * numDuplicates));
                        treasureCount = CaveGenerationAdvisorBehavior.random.Next((int)(minimumTreasureCount * numDuplicates), (int)((maxTreasureCount + 1) * numDuplicates));
                    }
                    else
                    {
                        // Mud giant caves skip the random draw: with the example numbers enemies
                        // are (int)(14 * 4 * 0.6) = 33, and treasure is fixed at 2.
                        enemyCount = (int)((maxEnemyCount + 1) * numDuplicates * 0.6f);
                        treasureCount = 2;
                    }

                    waterType = CaveGenerationAdvisorBehavior.waterType;

                    didPreCaveGeneration = true;
                }
            }

            
        }
    }

    bool didPreTreasureShit;

    bool didPostTreasureShit;

    bool didPreCaveGeneration;

    /// <summary>
    /// Builds reactiveTreasureSpawns once, sizing each kind of treasure by what the players lack: a
    /// factor per need, weighted, times treasureCount, with the weight left over split evenly
    /// between gold and chests. A fresh Random from seed drives the rolls and prefab picks;
    /// handheld items are picked by the pickup manager instead.
    /// </summary>
    void Pre_TreasureShit(int seed)
    {
        System.Random localRandom = new System.Random(seed);

        #region Players_Need_Health
        // Players without a HealthController are logged and add nothing to the total.
        float playerHealthTotal = 0;
        float healthUpperLimit = 10 * NetworkManagerBehavior.allPlayersInGame.Count;

        for (int i = 0; i < NetworkManagerBehavior.allPlayersInGame.Count; i++)
        {
            if (NetworkManagerBehavior.allPlayersInGame[i].GetComponent<HealthController>() != null)
            {
                playerHealthTotal += NetworkManagerBehavior.allPlayersInGame[i].GetComponent<HealthController>().maxHealth;
            }
            else
            {
                Debug.LogError("CavePopulator couldn't get HealthController component from player in NetworkManager's list for total health calculation");
            }

            
        }

        // Health factor: the room below 10 max health per player, as a share, plus 0.2, clamped to
        // 0..1; two players with max health 6 each give (20 - 12) / 20 + 0.2 = 0.6.
        float playerHealthFactor = Mathf.Clamp01(((healthUpperLimit - playerHealthTotal) / healthUpperLimit) + 0.2f);

        Debug.Log("Cave populator max health factor was " + playerHealthFactor);
        #endregion

        #region Players_Need_Ammo
        float ammoUpperLimit = 40f;
        float superHumanAmmo = SubStats.totalAmmo;

        // Ammo factor: the shortfall below 40 total ammo as a share, clamped to 0..1; 10 ammo
        // gives 0.75, and 40 or more gives 0.
        float ammoFactor = Mathf.Clamp01((ammoUpperLimit - superHumanAmmo) / ammoUpperLimit);
        Debug.Log("Cave populator ammo factor was " + ammoFactor);

        #endregion

        #region Players_Need_Items
        float itemFactorLower = (NetworkManagerBehavior.allPlayersInGame.Count * 2);
        float itemsHeld = 0;
        for (int i = 0; i < NetworkManagerBehavior.allPlayersInGame.Count; i++)
        {
            if (NetworkManagerBehavior.allPlayersInGame[i].GetComponent<HandleWeapons>() != null)
            {
                if (NetworkManagerBehavior.allPlayersInGame[i].GetComponent<HandleWeapons>().item1 != null)
                {
                    itemsHeld++;
                }
                if (NetworkManagerBehavior.allPlayersInGame[i].GetComponent<HandleWeapons>().item2 != null)
                {
                    itemsHeld++;
                }
            }
        }
        // Item factor: empty slots out of two per player, scaled to 0.7, plus up to 0.3 at random;
        // two players holding one item in all give (4 - 1) / 4 * 0.7 = 0.525 before the random
        // part.
        float itemFactor = ((itemFactorLower - itemsHeld) / itemFactorLower) * 0.7f;
        itemFactor += (float)(localRandom.NextDouble() * 0.3);
        #endregion

        #region Players_Need_Fuel
        // Fuel factor: the missing share of boost juice, plus one, divided by four, then capped at
        // 0.67; half a tank gives (0.5 + 1) / 4 = 0.375.
        float fuelFactor = (GameControllerBehavior.subStats.maxBoostJuice - GameControllerBehavior.subStats.boostJuice) / GameControllerBehavior.subStats.maxBoostJuice;
        fuelFactor++;
        fuelFactor /= 4.0f;
        fuelFactor = Mathf.Clamp(fuelFactor, 0, 0.67f);
        #endregion

        #region Players_Need_Rubble
        float rubbleFactor = 1.0f;
        #endregion

        // The weights are 0.15, 0.2, 0.2, 0.25 and 0.08, together 0.88; whatever the weighted
        // factors leave of 1.0 goes half to gold piles and half to treasure chests.
        playerHealthFactor *= 0.15f;
        ammoFactor *= 0.2f;
        itemFactor *= 0.2f;
        fuelFactor *= 0.25f;
        rubbleFactor *= 0.08f;

        float remainderFactor = 1.0f - (playerHealthFactor + ammoFactor + itemFactor + fuelFactor + rubbleFactor);

        float goldFactor = remainderFactor / 2.0f;
        float treasureChestFactor = remainderFactor / 2.0f;

        // Each count is its weighted factor times treasureCount, rounded and clamped to 0..50;
        // treasureCount 20 with a weighted fuel factor of 0.09375 gives RoundToInt(1.875) = 2 fuel
        // barrels.
        int numBatteries = Mathf.Clamp(Mathf.RoundToInt(playerHealthFactor * treasureCount), 0, 50);
        int numPotionBarrels = Mathf.Clamp(Mathf.RoundToInt(ammoFactor * treasureCount), 0, 50);
        int numItems = Mathf.Clamp(Mathf.RoundToInt(itemFactor * treasureCount), 0, 50);
        int numFuelBarrels = Mathf.Clamp(Mathf.RoundToInt(fuelFactor * treasureCount), 0, 50);
        int numRubbles = Mathf.Clamp(Mathf.RoundToInt(rubbleFactor * treasureCount), 0, 50);
        int numGoldPiles = Mathf.Clamp(Mathf.RoundToInt(goldFactor * treasureCount), 0, 50);
        int numTreasureChests = Mathf.Clamp(Mathf.RoundToInt(treasureChestFactor * treasureCount), 0, 50);

        // baseAmount becomes 1 on a roll of 0.67 or more and otherwise stays 0.
        int baseAmount = 0;
        if (baseAmount <= 0)
        {
            if (localRandom.NextDouble() >= 0.67f)
            {
                baseAmount = 1;
            }
        }

        // Counts that rounded to zero get a chance to become one: 20% here and 50% for the next
        // three. A roll draws from localRandom only when its count is zero, so earlier counts
        // decide which draws later picks see.
        if (numBatteries <= 0)
        {
            if (localRandom.NextDouble() >= 0.8f)
            {
                numBatteries = 1;
            }
        }

        if (numPotionBarrels <= 0)
        {
            if (localRandom.NextDouble() >= 0.5f)
            {
                numPotionBarrels = 1;
            }
        }

        if (numItems <= 0)
        {
            if (localRandom.NextDouble() >= 0.5f)
            {
                numItems = 1;
            }
        }

        if (numFuelBarrels <= 0)
        {
            if (localRandom.NextDouble() >= 0.5f)
            {
                numFuelBarrels = 1;
            }
        }

        if (numRubbles <= 0)
        {
            if (localRandom.NextDouble() >= 0.5f)
            {
                numRubbles = 1;
            }
        }

        // If the counts add up to more than treasureCount, the overshoot is removed one at a time:
        // gold piles first, then chests, rubble, potion barrels, batteries, items, fuel, and
        // baseAmount last. Example: treasureCount 5 with counts summing to 8 takes 3 off gold,
        // moving to chests once gold reaches 0. A total below treasureCount is not raised.
        int totalExtra = baseAmount + numBatteries + numPotionBarrels + numItems + numFuelBarrels + numRubbles + numGoldPiles + numTreasureChests;
        totalExtra -= treasureCount;
        if (totalExtra > 0)
        {
            for (int i = 0; i < totalExtra; i++)
            {
                if (numGoldPiles > 0)
                {
                    numGoldPiles--;
                }
                else if (numTreasureChests > 0)
                {
                    numTreasureChests--;
                }
                else if (numRubbles > 0)
                {
                    numRubbles--;
                }
                else if (numPotionBarrels > 0)
                {
                    numPotionBarrels--;
                }
                else if (numBatteries > 0)
                {
                    numBatteries--;
                }
                else if (numItems > 0)
                {
                    numItems--;
                }
                else if (numFuelBarrels > 0)
                {
                    numFuelBarrels--;
                }
                else if (baseAmount > 0)
                {
                    baseAmount--;
                }
            }
        }
        

        // Each count now becomes that many prefab entries: baseAmount draws from batteryPrefabs,
        // numBatteries from potionBarrelPrefabs and numPotionBarrels from barrelPrefabs. Every
        // prefab array used must hold at least one entry.
        reactiveTreasureSpawns = new List<GameObject>();

        if (baseAmount > 0)
        {
            for(int i = 0; i < baseAmount; i++)
            {
                int randomIdx = Mathf.Clamp(localRandom.Next(0, batteryPrefabs.Length), 0, batteryPrefabs.Length - 1);

                if (randomIdx >= batteryPrefabs.Length)
                {
                    randomIdx = batteryPrefabs.Length - 1;
                }

                reactiveTreasureSpawns.Add(batteryPrefabs[randomIdx]);
            }
        }

        Debug.Log("Treasure: numBatteries = " + baseAmount);

        if (numBatteries > 0)
        {
            for(int i = 0; i < numBatteries; i++)
            {
                int index = Mathf.Clamp(localRandom.Next(0, potionBarrelPrefabs.Length), 0, potionBarrelPrefabs.Length - 1);

                if (index >= potionBarrelPrefabs.Length)
                {
                    index = potionBarrelPrefabs.Length - 1;
                }

                reactiveTreasureSpawns.Add(potionBarrelPrefabs[index]);
            }
        }

        Debug.Log("Trasure: numPotionBarrels = " + numBatteries);

        if (numPotionBarrels > 0)
        {
            for(int i = 0; i < numPotionBarrels; i++)
            {
                int index = Mathf.Clamp(localRandom.Next(0, barrelPrefabs.Length), 0, barrelPrefabs.Length - 1);

                if (index >= barrelPrefabs.Length)
                {
                    index = barrelPrefabs.Length - 1;
                }

                reactiveTreasureSpawns.Add(barrelPrefabs[index]);
            }
        }

        Debug.Log("Treasure: numBarrels = " + numPotionBarrels);

        if (numItems > 0)
        {
            int numBackpacks = 0;
            foreach(GameObject player in NetworkManagerBehavior.allPlayersInGame)
            {
                HandleWeapons hw = player.GetComponent<HandleWeapons>();
                if (hw != null)
                {
                    if (hw.hasBackpack)
                    {
                        numBackpacks++;
                    }
                }
            }

            // Share of players without a backpack, times 0.75, passed to the pickup manager's item
            // pick; 4 players with 1 backpack give 0.5625.
            float probability = ((float)NetworkManagerBehavior.allPlayersInGame.Count - (float)numBackpacks) / NetworkManagerBehavior.allPlayersInGame.Count;
            probability *= 0.75f;

            for(int i = 0; i < numItems; i++)
            {
                reactiveTreasureSpawns.Add(GameControllerBehavior.pickupManager.GetRandomUsableHandheldItem(true, false, probability));
            }
        }

        Debug.Log("Treasure: numItems = " + numItems);

        if (numFuelBarrels > 0)
        {
            for(int i = 0; i < numFuelBarrels; i++)
            {
                int index = Mathf.Clamp(localRandom.Next(0, fuelBarrelPrefabs.Length), 0, fuelBarrelPrefabs.Length - 1);

                if (index >= fuelBarrelPrefabs.Length)
                {
                    index = fuelBarrelPrefabs.Length - 1;
                }

                reactiveTreasureSpawns.Add(fuelBarrelPrefabs[index]);
            }
        }

        Debug.Log("Treasure: fuelBarrels = " + numFuelBarrels);

        // Rubble adds one prefab however large numRubbles is.
        if (numRubbles > 0)
        {
            if (!GameSessionOptions.awakenedModeStatic)
            {
                int randomIdx = Mathf.Clamp(localRandom.Next(0, rubblePrefabs.Length), 0, rubblePrefabs.Length - 1);

                if (randomIdx >= rubblePrefabs.Length)
                {
                    randomIdx = rubblePrefabs.Length - 1;
                }

                reactiveTreasureSpawns.Add(rubblePrefabs[randomIdx]);
            }
            else
            {
                // In awakened mode both rubble arrays form one index range: with 3 normal and 2
                // awakened prefabs, 0..2 pick normal rubble, and 3 or 4 pick awakened entries 0 or
                // 1.
                int totalPrefabs = rubblePrefabs.Length + awakenedModeRubblePrefabs.Length;
                int randomIdx = localRandom.Next(0, totalPrefabs);

                if (randomIdx < rubblePrefabs.Length)
                {
                    reactiveTreasureSpawns.Add(rubblePrefabs[randomIdx]);
                }
                else
                {
                    randomIdx -= rubblePrefabs.Length;
                    reactiveTreasureSpawns.Add(awakenedModeRubblePrefabs[randomIdx]);
                }
            }
        }

        Debug.Log("Treasure: numRubbles = " + numRubbles);

        if (numGoldPiles > 0)
        {
            for(int i = 0; i < numGoldPiles; i++)
            {
                int randomIdx = Mathf.Clamp(localRandom.Next(0, goldPrefabs.Length), 0, goldPrefabs.Length - 1);

                if (randomIdx >= goldPrefabs.Length)
                {
                    randomIdx = goldPrefabs.Length - 1;
                }

                reactiveTreasureSpawns.Add(goldPrefabs[randomIdx]);
            }
        }

        Debug.Log("Treasure: numGoldPiles = " + numGoldPiles);

        if (numTreasureChests > 0)
        {
            for (int i = 0; i < numTreasureChests; i++)
            {
                int randomIdx = Mathf.Clamp(localRandom.Next(0, treasureChestPrefabs.Length), 0, treasureChestPrefabs.Length - 1);

                if (randomIdx >= treasureChestPrefabs.Length)
                {
                    randomIdx = treasureChestPrefabs.Length - 1;
                }

                reactiveTreasureSpawns.Add(treasureChestPrefabs[randomIdx]);
            }
        }

        Debug.Log("Treasure: numTreasureChests = " + numTreasureChests);

        // Set last, once the pool is complete, so the unlocked check in SpawnTreasure skips the
        // build only after the pool is ready.
        didPreTreasureShit = true;
    }

    /// <summary>
    /// Chooses the enemy set from CaveGenerationAdvisorBehavior.waterType through the
    /// GlobalStats.WaterType enum; any unlisted value gets finalEnemies. It needs a scene object
    /// named obj_ExteriorLevelGenerator, or the GetComponent call fails.
    /// </summary>
    GameObject[] GetEnemySet()
    {
        GameObject extGenObj = GameObject.Find("obj_ExteriorLevelGenerator");
        ExteriorLevelGeneratorBehavior extGen = extGenObj.GetComponent<ExteriorLevelGeneratorBehavior>();

        switch ((GlobalStats.WaterType)CaveGenerationAdvisorBehavior.waterType)
        {
            case GlobalStats.WaterType.Atlantic:
                return atlanticEnemies;
            case GlobalStats.WaterType.Frozen:
                return arcticEnemies;
            case GlobalStats.WaterType.Cursed:
                return stormyEnemies;
            case GlobalStats.WaterType.Dark:
                return darkEnemies;
            case GlobalStats.WaterType.Infected:
                return barnacleEnemies;
            case GlobalStats.WaterType.Volcanic:
                return volcanicEnemies;
            case GlobalStats.WaterType.Aurelian:
                return jellyEnemies;
            case GlobalStats.WaterType.Mechanical:
                return gigerEnemies;
            case GlobalStats.WaterType.Prehistoric:
                return prehistoricEnemies;
            case GlobalStats.WaterType.MudGiant:
                return mudGiantEnemies;
            default:
                return finalEnemies;
        }
    }

    /// <summary>
    /// Only the server destroys the recorded enemies and treasure over the network; on other peers
    /// disabling does nothing here.
    /// </summary>
    void OnDisable()
    {
        if (NetworkManagerBehavior.myPlayerNetworking != null)
        {
            if (NetworkManagerBehavior.myPlayerNetworking.isServer)
            {
                DestroyEnemiesOverNetwork();
                DestroyTreasureOverNetwork();
            }
        }
    }

    /// <summary>
    /// Public entry point to BeginCavePopulation.
    /// </summary>
    public void InvokeCavePopulation()
    {
        BeginCavePopulation();
    }

    /// <summary>
    /// Like Pre_CaveGeneration but with no run-once guard and no chunk-duplication scaling:
    /// maxEnemyCount 13 draws enemyCount from 7 to 13 and treasureCount from 5 to 7, and every call
    /// moves the shared seed again. It also caches the enemy and decoration sets; a water type
    /// outside 1 to 11 leaves them unchanged.
    /// </summary>
    void BeginCavePopulation()
    {
        minimumEnemyCount = Mathf.CeilToInt(maxEnemyCount * 0.5f);
        maxTreasureCount = minimumEnemyCount;
        minimumTreasureCount = Mathf.CeilToInt(maxTreasureCount * 0.7f);

        CaveGenerationAdvisorBehavior.seed += 12345;

        // Later, when we generate chunk.cs, we will generate random numberes from CaveGenerationAdvisorBehavior.seed
        // We must ensure that those numbers match whatever we generate in BeginCavePopulation. Thus, we must reset
        // the random number generator back to the original seed for consistency.

        CaveGenerationAdvisorBehavior.random = new System.Random(CaveGenerationAdvisorBehavior.seed);

        enemyCount = CaveGenerationAdvisorBehavior.random.Next(minimumEnemyCount, maxEnemyCount + 1);
        treasureCount = CaveGenerationAdvisorBehavior.random.Next(minimumTreasureCount, maxTreasureCount + 1);
        
        waterType = CaveGenerationAdvisorBehavior.waterType;

        switch (waterType)
        {
            case 1:
                enemies = atlanticEnemies;
                decorations = atlanticDeco;
                break;
            case 2:
                enemies = arcticEnemies;
                decorations = arcticDeco;
                break;
            case 3:
                enemies = stormyEnemies;
                decorations = stormyDeco;
                break;
            case 4:
                enemies = darkEnemies;
                decorations = darkDeco;
                break;
            case 5:
                enemies = barnacleEnemies;
                decorations = barnacleDeco;
                break;
            case 6:
                enemies = volcanicEnemies;
                decorations = volcanicDeco;
                break;
            case 7:
                enemies = jellyEnemies;
                decorations = jellyDeco;
                break;
            case 8:
                enemies = gigerEnemies;
                decorations = gigerDeco;
                break;
            case 9:
                enemies = prehistoricEnemies;
                decorations = prehistoricDeco;
                break;
            case 10:
                enemies = finalEnemies;
                decorations = finalDeco;
                break;
            case 11:
                enemies = mudGiantEnemies;
                decorations = mudGiantDeco;
                break;
        }
    }
    
    /// <summary>
    /// Records that spawning was requested and sends the enemy list only if createdEnemies is
    /// already set; otherwise only the flag changes.
    /// </summary>
    void SpawnEnemiesOverNetwork()
    {
        calledSpawnEnemies = true;

        if (createdEnemies)
        {
            NetworkManagerBehavior.myPlayerNetworking.SpawnListOfGameObjects(instantiatedEnemies);
        }
    }

    void DestroyEnemiesOverNetwork()
    {
        NetworkManagerBehavior.myPlayerNetworking.DestroyListOfGameObjects(instantiatedEnemies);
    }

    /// <summary>
    /// Same pattern as SpawnEnemiesOverNetwork, for the treasure list and its flags.
    /// </summary>
    void SpawnTreasureOverNetwork()
    {
        calledSpawnTreasure = true;

        if (createdTreasure)
        {
            NetworkManagerBehavior.myPlayerNetworking.SpawnListOfGameObjects(instantiatedTreasure);
        }
    }

    void DestroyTreasureOverNetwork()
    {
        NetworkManagerBehavior.myPlayerNetworking.DestroyListOfGameObjects(instantiatedTreasure);
    }

    void SendCaveLoaded()
    {
        NetworkManagerBehavior.myPlayerNetworking.CallCmdLoadedCave(NetworkManagerBehavior.myLocalPlayer);
    }

    /// <summary>
    /// Waits a frame at a time until both the local player and its networking object exist, so
    /// SendCaveLoaded never runs with either missing.
    /// </summary>
    IEnumerator WaitThenSendCaveLoaded()
    {
        while (NetworkManagerBehavior.myLocalPlayer == null)
        {
            yield return null;
        }

        while (NetworkManagerBehavior.myPlayerNetworking == null)
        {
            yield return null;
        }

        SendCaveLoaded();
    }
}
