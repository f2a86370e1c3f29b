/*
 * Runs a multiplayer boss encounter. On the server, ProgressBossEncounter drives the stages in
 * order. It spawns three obelisks and waits for ApplyDamage to bring health to zero. It then wakes
 * the boss and opens a scholars portal, and waits for AIDMBehavior.inCave to clear. After that it
 * runs parallel coroutines that spawn enemies and portals while checking the obelisk hit order
 * that HitObelisk records; a matching order opens the door and spawns the cave doorway. doorIsOpen
 * and hasWoken are synced through the Network properties and OnSerialize/OnDeserialize, and
 * clients replay them through OpenDoor and WakeUp.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;

public partial class AncientOneBossBehavior : NetworkBehaviour, IDamageable
{
    [Header("Rig these up")]
    public Animator bodyAnimator;
    public Animator doorAnimator;
    public Transform caveEntrancePoint;
    /// <summary>
    /// ApplyDamage reads indices 0 to 2, so this array needs at least three sprites.
    /// </summary>
    public Sprite[] stoneSprites;
    public GameObject spawnPointsParent;
    public GameObject doorwayCavePrefab;
    public GameObject ancientScholarsPortalPrefab;
    public GameObject lunarGuardianPortalPrefab;
    public GameObject poofInEnemyPrefab;
    public GameObject obeliskPrefab;
    public GameObject stonePrefab;
    /// <summary>
    /// Must not be empty; SpawnRandomEnemy picks uniformly with Random.Range over the whole array.
    /// </summary>
    public GameObject[] spawnableEnemies;
    /// <summary>
    /// InitializeObelisks reads the first three entries, so at least three are required.
    /// </summary>
    public GameObject[] obeliskSpawnPoints;

    [Header("Settings")]
    public int maxEnemiesSpawnedPerSweep = 3;
    public int maxSimultaneousEnemies = 6;
    /// <summary>
    /// Also serves as the upper bound of the random delay before the first enemy pass.
    /// </summary>
    public float timeBetweenEnemySpawns = 5f;
    public float timeBetweenPortalSpawns = 20f;
    /// <summary>
    /// The four range settings are squared before use and compared against squared distances.
    /// </summary>
    public float maxDistanceFromSubToSpawnEnemy = 80f;
    public float minDistanceFromSubToSpawnEnemy = 30f;
    public float maxDistanceFromSubToSpawnPortal = 50f;
    public float minDistanceFromSubToSpawnPortal = 20f;
    /// <summary>
    /// The encounter's first stage ends once this reaches zero or below; ApplyDamage's sprite
    /// thresholds assume it starts at 30.
    /// </summary>
    public int health = 30;
    public float waitTimeBeforeScholarPortal = 5f;

    [Header("Watch for debugging")]
    [SyncVar(hook = nameof(OpenDoor))] public bool doorIsOpen = false;
    /// <summary>
    /// Dirty bit 2 in OnSerialize and OnDeserialize; changes reach clients through WakeUp.
    /// </summary>
    [SyncVar(hook = nameof(WakeUp))] public bool hasWoken = false;
    /// <summary>
    /// Set only by StartAncientScholarsEncounter on the server and not synced.
    /// </summary>
    public bool finishedAncientScholarsEncounter;
    /// <summary>
    /// Every looping coroutine started after the scholars stage exits once this becomes true.
    /// </summary>
    public bool completedObeliskChallenge;
    public List<AncientObeliskBehavior> myObelisks = new List<AncientObeliskBehavior>();
    /// <summary>
    /// Filled in spawn order by InitializeObelisks; it holds the sequence that players must hit.
    /// </summary>
    public List<AncientObeliskBehavior.ObeliskType> obeliskOrderForSolution = new List<AncientObeliskBehavior.ObeliskType>();
    /// <summary>
    /// Hits in arrival order. ReactivateAllObelisks clears it, so a partial sequence restarts from
    /// empty.
    /// </summary>
    private List<AncientObeliskBehavior.ObeliskType> currentHitObelisks = new List<AncientObeliskBehavior.ObeliskType>();

    /// <summary>
    /// Only OnStartServer subscribes to ResetExteriorLevel, so OnDestroy unsubscribes only when
    /// this is set.
    /// </summary>
    private bool isServerOrig;
    private GameObject instantiatedTimeTraveler;

    /// <summary>
    /// Counts toward maxSimultaneousEnemies. Destroyed enemies stay in the list as Unity-null
    /// entries until MaintainSpawnedEnemyList prunes them.
    /// </summary>
    private List<GameObject> spawnedEnemies = new List<GameObject>();
    /// <summary>
    /// World positions are copied once in OnStartServer and shared by both spawn-point pickers.
    /// </summary>
    private List<Vector3> possibleEnemySpawnPoints = new List<Vector3>();
    /// <summary>
    /// Holds the last three submarine positions as Vector2, so z is dropped; index 2 is the newest.
    /// </summary>
    private Vector2[] submarinePreviousPositions = new Vector2[3];
    /// <summary>
    /// An estimate in units per second; only the signs of x and y are used, by
    /// PickSpawnPointForPortal.
    /// </summary>
    private Vector3 averageSubVelocity = Vector3.zero;

    /// <summary>
    /// RPC ids set in the static constructor; the Call and Invoke methods must use the same value.
    /// </summary>
    private static int kRpcRpcShowFXAtEnemySpawn;
    private static int kRpcRpcShowDebris;

    /// <summary>
    /// The initial deserialize assigns the synced fields without hooks, so a joining client replays
    /// both hooks here to match the animators to the current state.
    /// </summary>
    public override void OnStartClient()
    {
        base.OnStartClient();
        OpenDoor(doorIsOpen);
        WakeUp(hasWoken);
        StartCoroutine(KeepMusicManagerFuckingQuiet());
        CheckCheevos();
        GlobalStats.hasEverReachedBottom = true;
    }

    public override void OnStartServer()
    {
        base.OnStartServer();
        // On a host, OnStartClient also calls this, so the unlocks run twice on that machine.
        CheckCheevos();

        // Find all spawn points for random enemies
        for (int i = 0; i < spawnPointsParent.transform.childCount; i++)
        {
            // Positions are captured now, so moving the child transforms later does not change
            // spawning.
            possibleEnemySpawnPoints.Add(spawnPointsParent.transform.GetChild(i).position);
        }
        StartCoroutine(ProgressBossEncounter());
        isServerOrig = true;
        // A level reset destroys the boss through NetworkServer.Destroy, which also removes it
        // from clients.
        ExteriorLevelGeneratorBehavior.ResetExteriorLevel += ServerDestroySelf;
    }

    /// <summary>
    /// Unlocks achievements from global session state: one per vessel index 0 to 4, plus disease,
    /// diplomat, backpack and awakened-mode checks. Each check is independent, so several can
    /// unlock in one call.
    /// </summary>
    public void CheckCheevos()
    {
        if (GameControllerBehavior.canEarnDiseaseCheevo)
        {
            GameControllerBehavior.achievementManager.UnlockAchievement("Diseased");
        }

        SubmarineInteriorLoaderBehavior subLoader = FindObjectOfType<SubmarineInteriorLoaderBehavior>();
        if (subLoader != null && subLoader.canEarnDiplomatCheevo)
        {
            GameControllerBehavior.achievementManager.UnlockAchievement("Diplomat");
            Debug.Log("DIPLOMAT CHEEVO UNLOCKED!!!!!!");
        }

        if (LobbyManagerBehavior.selectedVesselIndex == 0)
        {
            GameControllerBehavior.achievementManager.UnlockAchievement("Crevette");
        }

        if (LobbyManagerBehavior.selectedVesselIndex == 1)
        {
            GameControllerBehavior.achievementManager.UnlockAchievement("Requin");
        }

        if (LobbyManagerBehavior.selectedVesselIndex == 2)
        {
            GameControllerBehavior.achievementManager.UnlockAchievement("Perle");
        }

        if (LobbyManagerBehavior.selectedVesselIndex == 3)
        {
            GameControllerBehavior.achievementManager.UnlockAchievement("Espadon");
        }

        if (LobbyManagerBehavior.selectedVesselIndex == 4)
        {
            GameControllerBehavior.achievementManager.UnlockAchievement("Poubelle");
        }

        // Requires NetworkManagerBehavior.myLocalPlayer to be set and to carry a HandleWeapons
        // component when this runs.
        if (!NetworkManagerBehavior.myLocalPlayer.GetComponent<HandleWeapons>().hasBackpack)
        {
            GameControllerBehavior.achievementManager.UnlockAchievement("NoBackpack");
        }

        if (GameControllerBehavior.gameSessionOptions.awakenedMode)
        {
            GameControllerBehavior.achievementManager.UnlockAchievement("AwakenedGame");
        }
    }

    private void OnDestroy()
    {
        // Stops the spawn and polling coroutines, so nothing spawns after the boss is gone.
        CancelInvoke();
        StopAllCoroutines();
        if (isServerOrig)
        {
            ExteriorLevelGeneratorBehavior.ResetExteriorLevel -= ServerDestroySelf;
        }
    }

    private void ServerDestroySelf()
    {
        NetworkServer.Destroy(gameObject);
    }

    /// <summary>
    /// This coroutine fades the music to 0 when this boss encounter begins.
    /// </summary>
    private IEnumerator KeepMusicManagerFuckingQuiet()
    {
        // The music manager is looked up once, and the loop polls once per fixed step while the
        // object is active.
        MusicManagerBehavior musicManager = FindObjectOfType<MusicManagerBehavior>();

        while(gameObject.activeSelf)
        {
            // Mathf.Lerp clamps t to 1. For example, a 0.02 s step gives t = 1.2, so the volume
            // goes straight to 0; a 0.01 s step cuts it by 60%.
            musicManager.musicPlayer.volume = Mathf.Lerp(musicManager.musicPlayer.volume, 0, Time.deltaTime * 60f);
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Server-only stage machine. Each while loop polls once per frame and moves to the next stage
    /// when its flag changes.
    /// </summary>
    private IEnumerator ProgressBossEncounter()
    {
        // First spawn the obelisks
        InitializeObelisks();

        // First wait until it's damaged...
        while (health > 0)
        {
            // Only ApplyDamage lowers health, and only the server's own value is checked here.
            yield return null;
        }

        CallRpcShowDebris();
        // The setter runs the hook locally only on a host, so the direct WakeUp call makes sure
        // the server's animator also updates.
        NetworkhasWoken = true;
        WakeUp(true);
        StartCoroutine(StartAncientScholarsEncounter());

        // Then wait for them to defeat the Ancient Scholars...
        while (!finishedAncientScholarsEncounter)
        {
            yield return null;
        }
        // The obelisks were spawned with orbGrabbed set, so this is the point where they become
        // usable; it also discards any hits recorded earlier.
        ReactivateAllObelisks();
        // Then start issuing enemy spawns
        StartCoroutine(DecideIfSpawnEnemies());
        StartCoroutine(DetermineAverageSubVelocity());
        StartCoroutine(DecideIfSpawnPortal());
        StartCoroutine(MaintainSpawnedEnemyList());
        StartCoroutine(DetermineIfCompletedObelisks());

        // Then wait for the encounter to be "finished"...
        while (!completedObeliskChallenge)
        {
            yield return null;
        }

        // Finished...now move to the next part of the level (open the cave)
        NetworkdoorIsOpen = true;
        OpenDoor(true);
        GameObject caveDoor = Instantiate(doorwayCavePrefab, caveEntrancePoint.position, Quaternion.identity) as GameObject;
        NetworkServer.Spawn(caveDoor);
    }

    private IEnumerator StartAncientScholarsEncounter()
    {
        // If the submarine is missing, the wait continues frame by frame; the portal then appears
        // at the submarine's position.
        yield return new WaitForSeconds(waitTimeBeforeScholarPortal);
        while (GameControllerBehavior.submarine == null)
        {
            yield return null;
        }

        GameObject portalFromScholars = Instantiate(ancientScholarsPortalPrefab, GameControllerBehavior.submarine.transform.position, Quaternion.identity) as GameObject;
        NetworkServer.Spawn(portalFromScholars);

        // Wait for the Scholars to get there...
        yield return new WaitForSeconds(1f);

        while (AIDMBehavior.inCave)
        {
            yield return null;
        }

        // At this point, they're out of the cave.  Now looking for them to defeat the boss.
        finishedAncientScholarsEncounter = true;
    }

    /// <summary>
    /// Randomly spawns enemies from enemy list when appropriate.
    /// </summary>
    private IEnumerator DecideIfSpawnEnemies()
    {
        // make the enemies spawn erratically
        yield return new WaitForSeconds(Random.Range(1f, timeBetweenEnemySpawns));
        // Each pass tops the enemy count up toward the cap, then sleeps a full
        // timeBetweenEnemySpawns.
        while (!completedObeliskChallenge)
        {
            if (!AIDMBehavior.inCave)
            {
                if (spawnedEnemies.Count < maxSimultaneousEnemies)
                {
                    int numberToSpawn = Mathf.Min(maxEnemiesSpawnedPerSweep, maxSimultaneousEnemies - spawnedEnemies.Count);
                    for (int i = 0; i < numberToSpawn; i++)
                    {
                        // SpawnRandomEnemy checks the cap again and skips when no point is in
                        // range, so fewer than numberToSpawn enemies may appear.
                        SpawnRandomEnemy();
                    }
                }
            }
            yield return new WaitForSeconds(timeBetweenEnemySpawns);
        }
    }

    private IEnumerator DetermineAverageSubVelocity()
    {
        // The first two samples mix in these zero entries, so the estimate settles only after
        // three frames with a submarine.
        submarinePreviousPositions[0] = Vector2.zero;
        submarinePreviousPositions[1] = Vector2.zero;
        submarinePreviousPositions[2] = Vector2.zero;
        while (!completedObeliskChallenge)
        {
            if (GameControllerBehavior.submarine != null)
            {
                submarinePreviousPositions[0] = submarinePreviousPositions[1];
                submarinePreviousPositions[1] = submarinePreviousPositions[2];
                submarinePreviousPositions[2] = GameControllerBehavior.submarine.transform.position;
                Vector2 velocityOne = submarinePreviousPositions[1] - submarinePreviousPositions[0];
                Vector2 velocityTwo = submarinePreviousPositions[2] - submarinePreviousPositions[1];
                // Two frame displacements are averaged, then divided by the frame time. For
                // example, x positions 0, 1, 3 give displacements of 1 and 2, an average of 1.5,
                // and 75 units/s at 0.02 s.
                averageSubVelocity = (velocityOne + velocityTwo) / 2;
                averageSubVelocity /= Time.deltaTime;
            }
            yield return null;
        }
    }
  
    /// <summary>
    /// Periodically determines whether to spawn a portal.
    /// </summary>
    private IEnumerator DecideIfSpawnPortal()
    {
        // The start time is back-dated by one interval, so the first check can spawn at once. For
        // example, at Time 100 with an interval of 20 this stores 80, and a check at 106 sees 26 ≥
        // 20.
        float timeCaveWasLeft = Time.time - timeBetweenPortalSpawns;
        yield return new WaitForSeconds(Random.Range(4f, 8f));
        float timeSinceLeftCave = 0;
        while (!completedObeliskChallenge)
        {
            if (!AIDMBehavior.inCave)
            {
                timeSinceLeftCave = Time.time - timeCaveWasLeft;
            }
            else
            {
                // Being in the cave restarts the clock, so a portal needs a full interval spent
                // outside the cave.
                timeSinceLeftCave = 0;
                timeCaveWasLeft = Time.time;
            }
            if (timeSinceLeftCave >= timeBetweenPortalSpawns)
            {
                SpawnPortal();
                // The clock restarts even when SpawnPortal found no point in range.
                timeCaveWasLeft = Time.time;
            }
            // Checks run only every 4 to 8 seconds, so the actual gap between portals can exceed
            // the interval by up to that wait.
            float randWaitForEval = Random.Range(4f, 8f);
            yield return new WaitForSeconds(randWaitForEval);
        }
    }

    /// <summary>
    /// This coroutine periodically removes enemies that have been destroyed from the list of current enemies.
    /// </summary>
    private IEnumerator MaintainSpawnedEnemyList( )
    {
        while (!completedObeliskChallenge)
        {
            if (spawnedEnemies.Count > 0)
            {
                // Entries are collected first because removing from spawnedEnemies inside its own
                // foreach would throw.
                List<GameObject> nullObjects = new List<GameObject>();
                foreach (GameObject enemy in spawnedEnemies)
                {
                    // Unity's overloaded == reports destroyed objects as null, so this catches
                    // enemies killed since the last frame.
                    if (enemy == null)
                    {
                        nullObjects.Add(enemy);
                    }
                }
                foreach (GameObject nullObject in nullObjects)
                {
                    spawnedEnemies.Remove(nullObject);
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Server-run coroutine that checks the obelisk hits and determines if they're in the right order.
    /// </summary>
    private IEnumerator DetermineIfCompletedObelisks()
    {
        while(!completedObeliskChallenge)
        {
            // The order is checked only once exactly as many hits as solution entries have
            // arrived; the solution has three.
            if (currentHitObelisks.Count == obeliskOrderForSolution.Count)
            {
                bool rightOrder = true;
                for (int i = 0; i < obeliskOrderForSolution.Count; i++)
                {
                    // Positions are compared one by one. For example, solution Green, Purple,
                    // Orange against hits Green, Orange, Purple fails at index 1.
                    if (obeliskOrderForSolution[i] != currentHitObelisks[i])
                    {
                        rightOrder = false;
                        break;
                    }
                }
                if (rightOrder)
                {
                    completedObeliskChallenge = true;
                }
                else
                {
                    // A wrong sequence resets the obelisks, waits 8 seconds without checking, then
                    // resets again to discard any hits made during the wait.
                    ReactivateAllObelisks();
                    yield return new WaitForSeconds(8f);
                    ReactivateAllObelisks();
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Spawns random prefab from list of enemy prefabs.
    /// </summary>
    private void SpawnRandomEnemy()
    {
        // Both conditions are checked again because callers may loop several times per pass.
        if (!AIDMBehavior.inCave && spawnedEnemies.Count < maxSimultaneousEnemies)
        {
            GameObject enemyToSpawn = spawnableEnemies[Random.Range(0, spawnableEnemies.Length)];
            Vector3 locationToSpawn = PickSpawnPointForEnemy();
            // The picker returns Vector3.zero when nothing is in range, so only points with x > 0
            // are spawned at.
            if (locationToSpawn.x > 0)
            {
                // Spawn the enemy
                GameObject enemyObject = Instantiate(enemyToSpawn, locationToSpawn, Quaternion.identity) as GameObject;
                NetworkServer.Spawn(enemyObject);
                // Tracking the enemy makes it count toward maxSimultaneousEnemies until it is
                // destroyed.
                spawnedEnemies.Add(enemyObject);
                CallRpcShowFXAtEnemySpawn(locationToSpawn);
            }
        }
    }

    /// <summary>
    /// Portals are not added to spawnedEnemies, so they have no cap of their own; only
    /// DecideIfSpawnPortal's timer limits them.
    /// </summary>
    private void SpawnPortal()
    {
        if (!AIDMBehavior.inCave)
        {
            Vector3 locationToSpawn = PickSpawnPointForPortal();
            if (locationToSpawn.x > 0)
            {
                // Spawn the portal
                GameObject enemyObject = Instantiate(lunarGuardianPortalPrefab, locationToSpawn, Quaternion.identity) as GameObject;
                NetworkServer.Spawn(enemyObject);
            }
        }
    }

    /// <summary>
    /// Picks a random spawn point within enemy spawn range of the submarine.
    /// </summary>
    private Vector3 PickSpawnPointForEnemy()
    {
        // Returns Vector3.zero when there is no submarine or no point lies in the ring.
        Vector3 spawnLocation = Vector3.zero;
        if (GameControllerBehavior.submarine != null)
        {
            Vector3 subLocation = GameControllerBehavior.submarine.transform.position;
            List<Vector3> pointsInRange = new List<Vector3>();
            // For example, with min 30 and max 80 the ring is 900 to 6400 squared units, so a
            // point 50 units away (2500) qualifies.
            float minRange = minDistanceFromSubToSpawnEnemy * minDistanceFromSubToSpawnEnemy;
            float maxRange = maxDistanceFromSubToSpawnEnemy * maxDistanceFromSubToSpawnEnemy;
            foreach (Vector3 point in possibleEnemySpawnPoints)
            {
                // Use squared magnitude, cause magnitude is slow
                float distanceFromSub = (point - subLocation).sqrMagnitude;
                if (distanceFromSub >= minRange && distanceFromSub <= maxRange)
                {
                    pointsInRange.Add(point);
                }
            }
            if (pointsInRange.Count > 0)
            {
                int indexOfPointToUse = Random.Range(0, pointsInRange.Count);
                spawnLocation = pointsInRange[indexOfPointToUse];
            }
        }
        return spawnLocation;
    }

    /// <summary>
    /// Uses the same ring filter as the enemy picker, then scores each point from 0 to 3. A point
    /// earns one for lying ahead of the submarine on x, one for lying ahead on y, and one for being
    /// closer than the current best.
    /// </summary>
    private Vector3 PickSpawnPointForPortal()
    {
        Vector3 spawnLocation = Vector3.zero;
        if (GameControllerBehavior.submarine != null)
        {
            Vector3 subLocation = GameControllerBehavior.submarine.transform.position;
            List<Vector3> pointsInRange = new List<Vector3>();
            float minRange = minDistanceFromSubToSpawnPortal * minDistanceFromSubToSpawnPortal;
            float maxRange = maxDistanceFromSubToSpawnPortal * maxDistanceFromSubToSpawnPortal;
            foreach (Vector3 point in possibleEnemySpawnPoints)
            {
                // Use squared magnitude, cause magnitude is slow
                float distanceFromSub = (point - subLocation).sqrMagnitude;
                if (distanceFromSub >= minRange && distanceFromSub <= maxRange)
                {
                    pointsInRange.Add(point);
                }
            }
            if (pointsInRange.Count > 0)
            {
                int[] weights = new int[pointsInRange.Count];
                // Mathf.Sign returns 1 for zero, so a still submarine counts as moving toward +x
                // and +y.
                float signX = Mathf.Sign(averageSubVelocity.x);
                float signY = Mathf.Sign(averageSubVelocity.y);
                int highestWeightedIndex = 0;
                Vector3 highestWeightedValue = Vector3.zero;
                for (int i = 0; i < pointsInRange.Count; i++)
                {
                    Vector3 point = pointsInRange[i];
                    // X coordinate
                    if (Mathf.Sign(point.x - GameControllerBehavior.submarine.transform.position.x) == signX)
                    {
                        weights[i]++;
                    }
                    // Y coordinate
                    if (Mathf.Sign(point.y - GameControllerBehavior.submarine.transform.position.y) == signY)
                    {
                        weights[i]++;
                    }
                    // Distance
                    float sqrDist = (point - GameControllerBehavior.submarine.transform.position).sqrMagnitude;
                    // The comparison is against the best point so far, which starts at the zero
                    // vector.
                    float sqrDistForOtherPoint = (highestWeightedValue - GameControllerBehavior.submarine.transform.position).sqrMagnitude;
                    if (sqrDist < sqrDistForOtherPoint)
                    {
                        weights[i]++;
                    }
                    // highestWeightedIndex holds the best score so far. The strict > keeps the
                    // earlier point on ties, so a later point must score higher to replace it.
                    if (weights[i] > highestWeightedIndex)
                    {
                        highestWeightedIndex = weights[i];
                        highestWeightedValue = point;
                    }
                }

                // If every point scores 0, the result stays Vector3.zero and SpawnPortal skips the
                // spawn.
                spawnLocation = highestWeightedValue;
            }
        }
        return spawnLocation;
    }

    /// <summary>
    /// Wakes up or puts to sleep, depending on what is passed.
    /// </summary>
    private void WakeUp(bool wokeVal)
    {
        // On a host, syncVarHookGuard keeps this property write from calling WakeUp again.
        NetworkhasWoken = wokeVal;
        // Tell the artifact that it's a "boss" and wake up
        bodyAnimator.SetBool("hasWoken", wokeVal);
        if (wokeVal)
        {
            GiveMyCharacterMadness();
            Destroy(instantiatedTimeTraveler);
        }
    }

    /// <summary>
    /// Opens or closes the door, depending on what is passed.
    /// </summary>
    private void OpenDoor(bool openVal)
    {
        NetworkdoorIsOpen = openVal;
        doorAnimator.SetBool("open", openVal);
        if (openVal)
        {
            AncientOneAudioHandlerBehavior aoaHandler = GetComponent<AncientOneAudioHandlerBehavior>();
            if (aoaHandler != null)
            {
                aoaHandler.PlayDoorSound();
            }
        }
    }

    [ClientRpc]
    public void RpcShowFXAtEnemySpawn(Vector3 locationOfPoof)
    {
        // The poof is a plain local Instantiate on each client, not a networked object.
        Instantiate(poofInEnemyPrefab, locationOfPoof, Quaternion.identity);
    }

    /// <summary>
    /// Places three obelisks. Each iteration draws a type and a spawn point from the remaining
    /// ones, then removes both, so each type and each point is used once. The solution order is the
    /// order of creation; for example, drawing Purple first makes Purple the first required hit.
    /// </summary>
    private void InitializeObelisks()
    {
        List<AncientObeliskBehavior.ObeliskType> types = new List<AncientObeliskBehavior.ObeliskType>();
        types.Add(AncientObeliskBehavior.ObeliskType.Green);
        types.Add(AncientObeliskBehavior.ObeliskType.Orange);
        types.Add(AncientObeliskBehavior.ObeliskType.Purple);
        List<GameObject> spawnPoints = new List<GameObject>();
        spawnPoints.Add(obeliskSpawnPoints[0]);
        spawnPoints.Add(obeliskSpawnPoints[1]);
        spawnPoints.Add(obeliskSpawnPoints[2]);
        for (int i = 0; i < 3; i++)
        {
            int typeIndex = Random.Range(0, spawnPoints.Count);
            int possibleTypeIndex = Random.Range(0, spawnPoints.Count);
            AncientObeliskBehavior.ObeliskType type = types[typeIndex];
            GameObject spawnPoint = spawnPoints[possibleTypeIndex];
            GameObject obeliskObject = Instantiate(obeliskPrefab, spawnPoint.transform.position, spawnPoint.transform.rotation) as GameObject;
            AncientObeliskBehavior obelisk = obeliskObject.GetComponent<AncientObeliskBehavior>();
            obelisk.NetworkmyObeliskType = type;
            // Obelisks start in the grabbed state and stay unusable until ReactivateAllObelisks
            // runs.
            obelisk.NetworkorbGrabbed = true;
            obelisk.NetworkzRotation = spawnPoint.transform.rotation.eulerAngles.z;
            // The boss reference is set before spawning so the obelisk can report hits through
            // HitObelisk.
            obelisk.bossBehavior = this;
            NetworkServer.Spawn(obeliskObject);
            obeliskOrderForSolution.Add(types[typeIndex]);
            myObelisks.Add(obelisk);
            types.Remove(type);
            spawnPoints.Remove(spawnPoint);
        }
    }

    private void ReactivateAllObelisks()
    {
        foreach (AncientObeliskBehavior obelisk in myObelisks)
        {
            // The synced field and the local state are both reset, and the hit list is cleared
            // afterwards.
            obelisk.NetworkorbGrabbed = false;
            obelisk.SetOrbGrabbed(false);
        }
        currentHitObelisks.Clear();
    }

    public void HitObelisk(AncientObeliskBehavior.ObeliskType obeliskType)
    {
        // No deduplication: hitting the same obelisk twice adds two entries and fills the count
        // toward the check.
        currentHitObelisks.Add(obeliskType);
    }

    public void GiveMyCharacterMadness()
    {
        // Each machine acts only on its own local player; a missing player or DrownBehavior is
        // skipped.
        GameObject myCharacter = NetworkManagerBehavior.myLocalPlayer;
        if (myCharacter != null)
        {
            DrownBehavior drown = myCharacter.GetComponentInChildren<DrownBehavior>();
            if (drown != null)
            {
                drown.Madness();
            }
        }
    }

    [ClientRpc]
    public void RpcShowDebris()
    {
    }

    public void ApplyDamage(int damage, bool isMyPlayer, Vector3 location, GameObject damageSource, bool overrideCanHit = false)
    {
        // Any instance can lower its own health, but the encounter advances only when the server's
        // value reaches zero.
        health -= damage;
        if (stonePrefab != null)
        {
            // For example, from 30, damage of 5 gives 25 and sprite 0; 15 gives sprite 1; 5 gives
            // sprite 2. Health of exactly 20 or 10 leaves the sprite unchanged.
            if (health < 30 && health > 20)
            {
                stonePrefab.GetComponent<SpriteRenderer>().sprite = stoneSprites[0];
            }

            if (health < 20 && health > 10)
            {
                stonePrefab.GetComponent<SpriteRenderer>().sprite = stoneSprites[1];
            }

            if (health < 10)
            {
                stonePrefab.GetComponent<SpriteRenderer>().sprite = stoneSprites[2];
            }
        }
    }

    /// <summary>
    /// A full write sends both values in a fixed order that matches OnDeserialize's initial branch.
    /// A delta write sends the dirty mask followed only by the changed values in bit order; for
    /// example, mask 2 writes the mask and then hasWoken. The method returns whether any value was
    /// written.
    /// </summary>
    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            writer.Write(doorIsOpen);
            writer.Write(hasWoken);
            return true;
        }
        bool wroteSyncVar = false;
        if ((syncVarDirtyBits & 1u) != 0u)
        {
            if (!wroteSyncVar)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                wroteSyncVar = true;
            }
            writer.Write(doorIsOpen);
        }
        if ((syncVarDirtyBits & 2u) != 0u)
        {
            if (!wroteSyncVar)
            {
                writer.WritePackedUInt32(syncVarDirtyBits);
                wroteSyncVar = true;
            }
            writer.Write(hasWoken);
        }
        if (!wroteSyncVar)
        {
            writer.WritePackedUInt32(syncVarDirtyBits);
        }
        return wroteSyncVar;
    }

    /// <summary>
    /// The initial state assigns fields without hooks; deltas go through OpenDoor and WakeUp, which
    /// also set the fields.
    /// </summary>
    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            doorIsOpen = reader.ReadBoolean();
            hasWoken = reader.ReadBoolean();
            return;
        }
        int num = (int)reader.ReadPackedUInt32();
        if ((num & 1) != 0)
        {
            OpenDoor(reader.ReadBoolean());
        }
        if ((num & 2) != 0)
        {
            WakeUp(reader.ReadBoolean());
        }
    }

    public bool NetworkdoorIsOpen
    {
        get
        {
            return doorIsOpen;
        }
        [param: In]
        set
        {
            // On a host the hook runs here, guarded because the hook writes this property again;
            // SetSyncVar then marks dirty bit 1.
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                OpenDoor(value);
                base.syncVarHookGuard = false;
            }
            base.SetSyncVar<bool>(value, ref doorIsOpen, 1u);
        }
    }

    public bool NetworkhasWoken
    {
        get
        {
            return hasWoken;
        }
        [param: In]
        set
        {
            // Same pattern for hasWoken, using dirty bit 2.
            if (NetworkServer.localClientActive && !base.syncVarHookGuard)
            {
                base.syncVarHookGuard = true;
                WakeUp(value);
                base.syncVarHookGuard = false;
            }
            base.SetSyncVar<bool>(value, ref hasWoken, 2u);
        }
    }

    /// <summary>
    /// Registered handler that reads the arguments in the order CallRpcShowFXAtEnemySpawn wrote
    /// them.
    /// </summary>
    protected static void InvokeRpcRpcShowFXAtEnemySpawn(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcShowFXAtEnemySpawn called on server.");
            return;
        }
        ((AncientOneBossBehavior)obj).RpcShowFXAtEnemySpawn(reader.ReadVector3());
    }

    protected static void InvokeRpcRpcShowDebris(NetworkBehaviour obj, NetworkReader reader)
    {
        if (!NetworkClient.active)
        {
            Debug.LogError("RPC RpcShowDebris called on server.");
            return;
        }
        ((AncientOneBossBehavior)obj).RpcShowDebris();
    }

    /// <summary>
    /// Server-only. Writes the message header, the RPC id, the netId and the position, then sends
    /// on channel 0 to clients.
    /// </summary>
    public void CallRpcShowFXAtEnemySpawn(Vector3 locationOfPoof)
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcShowFXAtEnemySpawn called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)2);
        networkWriter.WritePackedUInt32((uint)AncientOneBossBehavior.kRpcRpcShowFXAtEnemySpawn);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        networkWriter.Write(locationOfPoof);
        SendRPCInternal(networkWriter, 0, "RpcShowFXAtEnemySpawn");
    }

    public void CallRpcShowDebris()
    {
        if (!NetworkServer.active)
        {
            Debug.LogError("RPC Function RpcShowDebris called on client.");
            return;
        }
        NetworkWriter networkWriter = new NetworkWriter();
        networkWriter.Write((short)0);
        networkWriter.Write((ushort)2);
        networkWriter.WritePackedUInt32((uint)AncientOneBossBehavior.kRpcRpcShowDebris);
        networkWriter.Write(GetComponent<NetworkIdentity>().netId);
        SendRPCInternal(networkWriter, 0, "RpcShowDebris");
    }

    /// <summary>
    /// Registers both RPC handlers under their ids, so a received message is routed to the matching
    /// Invoke method.
    /// </summary>
    static AncientOneBossBehavior()
    {
        AncientOneBossBehavior.kRpcRpcShowFXAtEnemySpawn = 1290205624;
        NetworkBehaviour.RegisterRpcDelegate(typeof(AncientOneBossBehavior), AncientOneBossBehavior.kRpcRpcShowFXAtEnemySpawn, new NetworkBehaviour.CmdDelegate(AncientOneBossBehavior.InvokeRpcRpcShowFXAtEnemySpawn));
        AncientOneBossBehavior.kRpcRpcShowDebris = -1134456837;
        NetworkBehaviour.RegisterRpcDelegate(typeof(AncientOneBossBehavior), AncientOneBossBehavior.kRpcRpcShowDebris, new NetworkBehaviour.CmdDelegate(AncientOneBossBehavior.InvokeRpcRpcShowDebris));
        NetworkCRC.RegisterBehaviour("AncientOneBossBehavior", 0);
    }

    private void UNetVersion()
    {
    }
}
