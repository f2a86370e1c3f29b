/*
 * Builds the exterior of a hosted game in code and checks level generation, water layers, the
 * enemy director, fights with the submarine, and boss fights. StartExterior resets the game's
 * statics, starts a plain NetworkManager host and wires up the submarine, stats, director,
 * generator, music and boss canvas before stepping 30 frames. Each test calls it before anything
 * else. Descend keeps the submarine under the bottom trigger until the generator has loaded enough
 * chunks, and StepUntil steps until a condition holds or 400 frames pass. Static delegates are
 * cleared before each start and on disposal, so handlers from destroyed objects do not fire in
 * later tests.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

// The outside world on the host: level chunks below the submarine, water layers, the director's enemies, fights and bosses.
public class ExteriorTests : GameTest, IDisposable
{
    /// <summary>
    /// These fields hold the objects of the current exterior, and StartExterior replaces them. A
    /// test that calls it twice must use each result before the next call.
    /// </summary>
    private AIDMBehavior aidm;
    private ExteriorLevelGeneratorBehavior generator;
    private BottomChunkLoadTriggerBehavior trigger;
    private GameObject sub;
    private MusicManagerBehavior music;
    private BossCanvasBehavior bossCanvas;
    private Sprite[] waterTiles;

    // The game's static events outlive the objects of a test; drop them as the game's own end of game does.
    void IDisposable.Dispose()
    {
        ClearGameEvents();
        // Once the events are cleared, the inherited Dispose runs its own cleanup.
        Dispose();
    }

    [Fact]
    public void NextChunkIsGeneratedBelowTheSubmarineWithItsStyleAndWaterType()
    {
        StartExterior(5, null);
        float generatorY = generator.transform.position.y;

        Descend(1);

        GameObject chunk = generator.loadedLevelChunks[1];
        Assert.Equal(1, generator.arrayPosition);
        // The new chunk sits 200 units below the generator's starting point, and the generator has
        // moved down by the same 200, so chunks stack downward.
        Assert.Equal(generatorY - 200f, chunk.transform.position.y);
        Assert.Equal(generatorY - 200f, generator.transform.position.y);
        Assert.Same(generator.ExteriorChunkParent.transform, chunk.transform.parent);
        // levelStyle indexes the three chunk families: 0 is Open, 1 Medium and 2 Tight, and the
        // family's word begins the chunk's name.
        Assert.StartsWith(new[] { "Open", "Medium", "Tight" }[generator.levelStyle], chunk.name);
        // Chunk allows flipping, so the x scale may be +1 or -1.
        Assert.Equal(1f, Mathf.Abs(chunk.GetComponent<ExteriorLevelChunkBehavior>().syncXscale));
        Assert.NotNull(generator.mostRecentOverlay);
        Assert.InRange(aidm.currentWaterType, 1, 3);
        Assert.Equal(aidm.currentWaterType, generator.waterType);
        // Water types count from 1 while waterTiles is zero-based: type 2 shows waterTiles[1], the
        // sprite water2.
        Assert.Same(waterTiles[aidm.currentWaterType - 1], chunk.transform.Find("Water").GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void WaterLayerAdvancesAfterTheBossIsKilled()
    {
        GameObject boss = PlayerLoop.CreatePrefab("Leviathan", typeof(NetworkIdentity), typeof(ExteriorEnemyNetworking), typeof(ExteriorEnemyHealth), typeof(BossNameBehavior));
        boss.tag = "Boss";
        boss.GetComponent<ExteriorEnemyHealth>().isBoss = true;
        boss.GetComponent<ExteriorEnemyHealth>().health = 100;
        // With levelLength 4, descending three chunks reaches index 3, the last one, where the
        // boss chunk loads.
        StartExterior(4, boss);

        Descend(3);
        PlayerLoop.Step(15);
        Assert.True(generator.loadedBossChunk);
        GameObject leviathan = GameControllerBehavior.currentExteriorBoss;
        Assert.Equal("Leviathan(Clone)", leviathan.name);

        // Killing the boss does not change the layer by itself; waterLayerInt stays 1 until the
        // submarine reaches the bottom trigger again.
        leviathan.GetComponent<ExteriorEnemyHealth>().ApplyDamage(100, true, Vector3.zero, null);
        PlayerLoop.Step(2);
        Assert.True(leviathan == null);
        Assert.Equal(1, aidm.waterLayerInt);

        sub.transform.position = trigger.transform.position + Vector3.down;
        // Passing the trigger after the kill resets the generator to index 0 with a fresh first
        // chunk, and returns the submarine to its start at (270, -100, 0).
        PlayerLoop.Step(90);

        Assert.Equal(2, aidm.waterLayerInt);
        Assert.Equal(aidm.waterType2, aidm.currentWaterType);
        // Each layer draws from its own range: layer 2 picks 4 or 5, layer 3 picks 6 or 7, layer 4
        // picks 8 or 9, and layer 5 is 10.
        Assert.InRange(aidm.waterType2, 4, 5);
        Assert.InRange(aidm.waterType3, 6, 7);
        Assert.InRange(aidm.waterType4, 8, 9);
        Assert.Equal(10, aidm.waterType5);
        // The gold multiplier rises from the 1 set in StartExterior to 1.25 for layer 2.
        Assert.Equal(1.25f, AIDMBehavior.goldMultiplier);
        Assert.Equal(aidm.currentWaterType, generator.waterType);
        Assert.Equal(0, generator.arrayPosition);
        Assert.False(generator.loadedBossChunk);
        Assert.Equal(new Vector3(270f, -100f, 0f), sub.transform.position);
        Assert.Equal("FirstChunk(Clone)", generator.loadedLevelChunks[0].name);
    }

    [Fact]
    public void LastWaterLayerLoopsBackToTheFirstWithGoldCapped()
    {
        StartExterior(4, null);
        // Starting on waterType5, the last layer, the next advance loops back to layer 1. No boss
        // is given, and as the bossless test shows, the fight then counts as won at once.
        aidm.NetworkcurrentWaterType = aidm.waterType5;
        AIDMBehavior.goldMultiplier = 2f;

        Descend(3);
        sub.transform.position = trigger.transform.position + Vector3.down;
        PlayerLoop.Step(90);

        Assert.True(aidm.loopedGame);
        Assert.Equal(1, aidm.waterLayerInt);
        Assert.InRange(aidm.currentWaterType, 1, 3);
        // The multiplier was set to 2 and stays at 2 after the loop.
        Assert.Equal(2f, AIDMBehavior.goldMultiplier);
        Assert.Equal(0, generator.arrayPosition);
    }

    [Fact]
    public void DirectorSpawnsAnEnemyOfItsLayerAtASpawnPoint()
    {
        StartExterior(5, null);
        // The crew is three here: the host's player added by StartExterior plus these two bots.
        NetworkManagerBehavior.crewMembers.Add(new GameObject("Bot1"));
        NetworkManagerBehavior.crewMembers.Add(new GameObject("Bot2"));
        Descend(2);
        ExteriorSpawnPointBehavior point = new GameObject("ExteriorSpawnPoint").AddComponent<ExteriorSpawnPointBehavior>();
        // The spawn point lies 150 units below the submarine, the same offset the bottom trigger
        // keeps below the generator.
        point.transform.position = sub.transform.position + new Vector3(0f, -150f, 0f);

        StepUntil(() => aidm.spawnedEnemies.Count > 0);

        // Exactly one enemy is spawned, taken from the easy list, placed at the point's position
        // and owned by the server.
        GameObject enemy = Assert.Single(aidm.spawnedEnemies);
        Assert.Equal("EasyFish(Clone)", enemy.name);
        Assert.Equal(point.transform.position, enemy.transform.position);
        Assert.True(enemy.GetComponent<NetworkIdentity>().isServer);
    }

    [Fact]
    public void ExteriorEnemyBitesTheSubmarineAndDiesToATorpedo()
    {
        StartExterior(5, null);
        GameObject enemy = UnityEngine.Object.Instantiate(aidm.atlanticEnemiesEasy[0], sub.transform.position + Vector3.right * 8f, Quaternion.identity);
        NetworkServer.Spawn(enemy);
        PlayerLoop.Step();
        GameControllerBehavior.shieldBehavior.shieldRemaining = 10f;

        enemy.transform.Find("Mouth").SendMessage("OnTriggerEnter2D", sub.GetComponent<Collider2D>());
        // Two bites arrive back to back, yet the test expects a single break of health 15. That is
        // 25 − 10 from one bite, with the shield taking its last 10.
        enemy.transform.Find("Mouth").SendMessage("OnTriggerEnter2D", sub.GetComponent<Collider2D>());
        PlayerLoop.Step();

        Assert.Equal(0f, GameControllerBehavior.shieldBehavior.shieldRemaining);
        Assert.Equal(15, Assert.Single(UnityEngine.Object.FindObjectsOfType<BreakBehavior>()).health);
        Assert.Contains(enemy, aidm.spawnedEnemies);

        // A bite that the shield holds sends the shield's new strength to the clients.
        GameControllerBehavior.shieldBehavior.shieldRemaining = 40f;
        // Eleven frames pass before the next bite, which takes 25 from a shield of 40 and leaves
        // 15.
        PlayerLoop.Step(11);
        enemy.transform.Find("Mouth").SendMessage("OnTriggerEnter2D", sub.GetComponent<Collider2D>());
        NetworkWriter update = new NetworkWriter();
        // With initialState false, OnSerialize writes the changed state and returns true when it
        // wrote something; the new shield strength is part of that write.
        Assert.True(GameControllerBehavior.shieldBehavior.OnSerialize(update, false));
        ShieldBehavior clientShield = new GameObject("ClientShield").AddComponent<ShieldBehavior>();
        // The client copy is disabled, so none of its own frames change the value read back.
        clientShield.enabled = false;
        clientShield.OnDeserialize(new NetworkReader(update.ToArray()), false);
        Assert.Equal(15f, clientShield.shieldRemaining);

        GameObject torpedoPrefab = PlayerLoop.CreatePrefab("Torpedo", typeof(NetworkIdentity), typeof(Rigidbody2D), typeof(ExternalTorpedoBehavior));
        ExternalTorpedoBehavior torpedo = torpedoPrefab.GetComponent<ExternalTorpedoBehavior>();
        torpedo.rb = torpedoPrefab.GetComponent<Rigidbody2D>();
        // Both corners point at the torpedo itself, giving a zero-size box. Its damage of 50
        // exceeds the enemy's 30 health.
        torpedo.upperLeft = torpedo.bottomRight = torpedoPrefab.transform;
        torpedo.damage = 50;
        GameObject shot = UnityEngine.Object.Instantiate(torpedoPrefab, sub.transform.position + Vector3.right * 4f, Quaternion.identity);
        NetworkServer.Spawn(shot);
        PlayerLoop.Step();
        // The collision is delivered by hand with the enemy's collider. Ten frames later both
        // objects are destroyed and the enemy has left spawnedEnemies.
        shot.SendMessage("OnCollisionEnter2D", new Collision2D(enemy.GetComponent<Collider2D>(), Vector2.right));
        PlayerLoop.Step(10);

        Assert.True(enemy == null);
        Assert.True(shot == null);
        Assert.Empty(aidm.spawnedEnemies);
    }

    [Fact]
    public void EelBossFightStartsWithItsCanvasAndMusicAndEndsWhenBothEelsDie()
    {
        // A long eel lifetime of 17 is used here; the hiding test uses 1.
        StartExterior(4, EelBoss(17f));

        Descend(3);
        PlayerLoop.Step(60);

        Assert.True(bossCanvas.myAnim.GetBool("showUI"));
        Assert.Equal("The Eels", bossCanvas.bossNameDisplay.text);
        // Both boss-music resources are clips named BossMusic, so this check passes whichever key
        // was loaded.
        Assert.Equal("BossMusic", music.musicPlayer.clip.name);
        WormBehavior firstEel = UnityEngine.Object.FindObjectOfType<WormBehavior>();
        // The first eel appears 30 units from the submarine.
        Assert.Equal(30f, Vector2.Distance(firstEel.transform.position, sub.transform.position), 3);

        firstEel.myHealth.ApplyDamage(40, true, firstEel.transform.position, null);
        PlayerLoop.Step(5);

        Assert.True(firstEel == null);
        // Each eel has 40 health, and killing one of the two leaves the health bar at half.
        Assert.Equal(0.5f, bossCanvas.healthScale.x);
        WormBehavior secondEel = Assert.Single(UnityEngine.Object.FindObjectsOfType<WormBehavior>());
        Assert.True(bossCanvas.myAnim.GetBool("showUI"));
        Assert.True(GameControllerBehavior.currentExteriorBoss != null);

        secondEel.myHealth.ApplyDamage(40, true, secondEel.transform.position, null);
        PlayerLoop.Step(60);

        // With both eels dead, the Boss-tagged creator and its controllers are gone, the UI is
        // hidden and the kill music plays.
        Assert.Null(GameObject.FindGameObjectWithTag("Boss"));
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<EelBossControllerBehavior>());
        Assert.False(bossCanvas.myAnim.GetBool("showUI"));
        Assert.Equal("BossKilledMusic", music.musicPlayer.clip.name);
    }

    [Fact]
    public void EelHidesAfterItsLifetimeAndReturnsWithItsWounds()
    {
        StartExterior(4, EelBoss(1f));
        Descend(3);
        PlayerLoop.Step(15);
        WormBehavior eel = UnityEngine.Object.FindObjectOfType<WormBehavior>();
        // The eel's 40 health drops to 30 before it hides. A lifetime of 1 sends it away well
        // within StepUntil's frames.
        eel.myHealth.ApplyDamage(10, true, eel.transform.position, null);

        StepUntil(() => eel == null);
        PlayerLoop.Step();
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<WormBehavior>());
        // While no eel is out, the creator's health reads 88 of its 100.
        Assert.Equal(88, GameObject.FindGameObjectWithTag("Boss").GetComponent<ExteriorEnemyHealth>().health);

        StepUntil(() => UnityEngine.Object.FindObjectOfType<WormBehavior>() != null);
        // The returning eel keeps its wound: 30 rather than a fresh 40.
        Assert.Equal(30, UnityEngine.Object.FindObjectOfType<WormBehavior>().myHealth.health);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<EelBossControllerBehavior>());
    }

    [Fact]
    public void WaterTypeWithoutABossCountsItAsKilledAtOnce()
    {
        StartExterior(4, null);

        Descend(3);
        PlayerLoop.Step(60);

        // With no boss prefab, the boss chunk still loads but nothing spawns, and the kill music
        // starts at once.
        Assert.True(generator.loadedBossChunk);
        Assert.Null(GameControllerBehavior.currentExteriorBoss);
        Assert.Equal("BossKilledMusic", music.musicPlayer.clip.name);
    }

    [Fact]
    public void SubBiomeChunkSpawnsOnlyItsOwnEnemiesAndAQuietOneNone()
    {
        // The HIGH sub-biome spawns only Swarmer, and the director records that rate.
        Assert.Equal("Swarmer(Clone)", Assert.Single(SpawnOnSubBiomeChunk(AIDMBehavior.LevelEnemyRate.HIGH)).name);
        Assert.Equal(AIDMBehavior.LevelEnemyRate.HIGH, aidm.currentLevelEnemyRate);

        // With NONE, StepUntil runs out its 400 frames and the list stays empty.
        Assert.Empty(SpawnOnSubBiomeChunk(AIDMBehavior.LevelEnemyRate.NONE));
    }

    // The director on the third chunk of a layer whose chunks all belong to one sub-biome, with a spawn point waiting below.
    private System.Collections.Generic.List<GameObject> SpawnOnSubBiomeChunk(AIDMBehavior.LevelEnemyRate rate)
    {
        // Reset runs first because this helper is called twice within one test.
        PlayerLoop.Reset();
        StartExterior(5, null);
        AIDMBehavior.LevelStateHolder swarm = new AIDMBehavior.LevelStateHolder { enemyRate = rate, hazardRate = AIDMBehavior.LevelHazardRate.NONE, allowedEnemies = new[] { Enemy("Swarmer") } };
        // All three regions share the one sub-biome, and a subBiomeChance of 1 makes it apply
        // whatever region the layer draws.
        aidm.atlanticSubBiomes = aidm.arcticSubBiomes = aidm.stormySubBiomes = new[] { swarm };
        aidm.subBiomeChance = 1f;
        NetworkManagerBehavior.crewMembers.Add(new GameObject("Bot1"));
        NetworkManagerBehavior.crewMembers.Add(new GameObject("Bot2"));
        Descend(2);
        new GameObject("ExteriorSpawnPoint").AddComponent<ExteriorSpawnPointBehavior>().transform.position = sub.transform.position + new Vector3(0f, -150f, 0f);

        StepUntil(() => aidm.spawnedEnemies.Count > 0);
        // Returns the director's own list rather than a copy taken at this moment.
        return aidm.spawnedEnemies;
    }

    // Fills a serialized private link as the scene file does.
    private static void Set(object target, string field, object value)
    {
        // Looks for a public or non-public instance field. If no field has that name, GetField
        // returns null and the call throws.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    // An exterior enemy as the director's lists hold it: a body that the cannon hits and a mouth that bites the submarine.
    private static GameObject Enemy(string name)
    {
        GameObject enemy = PlayerLoop.CreatePrefab(name, typeof(NetworkIdentity), typeof(BoxCollider2D), typeof(ExteriorEnemyNetworking), typeof(ExteriorEnemyHealth));
        // The enemy has 30 health and a mouth that always deals 25. The 50-damage torpedo kills
        // it, and one bite outweighs a shield of 10.
        enemy.layer = LayerMask.NameToLayer("ExteriorEnemy");
        enemy.GetComponent<ExteriorEnemyHealth>().health = 30;
        GameObject mouth = new GameObject("Mouth", typeof(BoxCollider2D));
        mouth.transform.SetParent(enemy.transform);
        ExteriorEnemyBitingBehavior bite = mouth.AddComponent<ExteriorEnemyBitingBehavior>();
        bite.rootEnemyObject = enemy;
        bite.minDamage = bite.maxDamage = 25;
        return enemy;
    }

    // The eel boss as AIDM's boss list holds it: a creator whose health follows its eels, each a worm brought by its controller.
    private static GameObject EelBoss(float eelLifetime)
    {
        GameObject eel = PlayerLoop.CreatePrefab("Eel", typeof(NetworkIdentity), typeof(Rigidbody2D), typeof(ExteriorEnemyNetworking), typeof(ExteriorEnemyHealth), typeof(WormAnimationBehavior), typeof(WormBehavior));
        // Each eel has 40 health and a three-segment body built from head, body and tail prefabs.
        eel.GetComponent<ExteriorEnemyHealth>().health = 40;
        WormAnimationBehavior body = eel.GetComponent<WormAnimationBehavior>();
        body.wormHead = PlayerLoop.CreatePrefab("EelHead");
        body.wormBody = PlayerLoop.CreatePrefab("EelBody");
        body.wormTail = PlayerLoop.CreatePrefab("EelTail");
        body.wormLength = 3;
        body.animationTime = 40;
        body.rb = eel.GetComponent<Rigidbody2D>();
        WormBehavior worm = eel.GetComponent<WormBehavior>();
        worm.rb = body.rb;
        worm.myHealth = eel.GetComponent<ExteriorEnemyHealth>();
        // maxLifetime sets how long an eel stays out before hiding, and the controller brings one
        // back after a respawnTime of 1.
        worm.maxLifetime = eelLifetime;
        GameObject controller = PlayerLoop.CreatePrefab("EelController", typeof(NetworkIdentity), typeof(EelBossControllerBehavior));
        controller.GetComponent<EelBossControllerBehavior>().wormPrefab = eel;
        controller.GetComponent<EelBossControllerBehavior>().respawnTime = 1f;

        GameObject boss = PlayerLoop.CreatePrefab("EelBoss", typeof(NetworkIdentity), typeof(ExteriorEnemyNetworking), typeof(ExteriorEnemyHealth), typeof(BossNameBehavior), typeof(EelBossCreatorBehavior));
        boss.tag = "Boss";
        boss.GetComponent<BossNameBehavior>().name_t = "The Eels";
        EelBossCreatorBehavior creator = boss.GetComponent<EelBossCreatorBehavior>();
        creator.myHealth = boss.GetComponent<ExteriorEnemyHealth>();
        creator.myHealth.isBoss = true;
        // The creator holds the boss's 100 health and carries the Boss tag that the fight tests
        // search for.
        creator.myHealth.health = 100;
        creator.EelBossControllerPrefab = controller;
        return boss;
    }

    private static GameObject Chunk(string name)
    {
        GameObject chunk = PlayerLoop.CreatePrefab(name, typeof(NetworkIdentity), typeof(ExteriorLevelChunkBehavior));
        // Both flips are allowed, so the generator may mirror a chunk; the first test accepts
        // either x sign.
        chunk.GetComponent<ExteriorLevelChunkBehavior>().canFlipX = true;
        chunk.GetComponent<ExteriorLevelChunkBehavior>().canFlipY = true;
        // The water child is named Water and tagged WaterTile. The first test finds it by name and
        // reads the sprite chosen for the water type.
        GameObject water = new GameObject("Water", typeof(SpriteRenderer));
        water.tag = "WaterTile";
        water.transform.SetParent(chunk.transform);
        return chunk;
    }

    private static T Networked<T>(string name) where T : Component
    {
        // Creates a new object with a NetworkIdentity and the given component, so the component
        // can take part in networking on the host.
        return new GameObject(name, typeof(NetworkIdentity)).AddComponent<T>();
    }

    private static void ClearGameEvents()
    {
        // Only these types have their static events cleared; handlers on any other type stay.
        foreach (Type type in new[] { typeof(ExteriorLevelGeneratorBehavior), typeof(AIDMBehavior), typeof(ExteriorEnemyHealth), typeof(MusicManagerBehavior),
            typeof(BottomChunkLoadTriggerBehavior), typeof(TopChunkLoadTriggerBehavior), typeof(NetworkManagerBehavior), typeof(PlayerNetworking) })
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
            {
                // Every static field whose type is a delegate, public or not, is set to null. This
                // includes the fields behind field-like events.
                if (typeof(Delegate).IsAssignableFrom(field.FieldType))
                {
                    field.SetValue(null, null);
                }
            }
        }
    }

    private static void StepUntil(Func<bool> done)
    {
        // At most 400 frames are stepped. If the condition never holds the loop just ends, so
        // callers assert afterwards.
        for (int frame = 0; frame < 400 && !done(); frame++)
        {
            PlayerLoop.Step();
        }
    }

    // Moves the submarine below the bottom trigger until the generator has loaded that many more chunks.
    private void Descend(int chunks)
    {
        // For example, from arrayPosition 1 with chunks 2, the target is 3 and at most 120 frames
        // are stepped.
        int target = generator.arrayPosition + chunks;
        for (int frame = 0; frame < 60 * chunks && generator.arrayPosition < target; frame++)
        {
            // The trigger is a child of the generator, which moves down with each chunk, so the
            // submarine is put back under it every frame.
            sub.transform.position = trigger.transform.position + Vector3.down;
            PlayerLoop.Step();
        }
    }

    // The exterior of the main scene on a host: submarine, stats, shields, director, level generator, music and boss UI.
    private void StartExterior(int levelLength, GameObject boss)
    {
        ClearGameEvents();
        // Statics left by earlier tests are reset: gold to 1, and no cave, boss spawn point, XP
        // handler or current boss.
        AIDMBehavior.goldMultiplier = 1f;
        AIDMBehavior.inCave = false;
        AIDMBehavior.bossSpawnPoint = null;
        GameControllerBehavior.xpHandler = null;
        GameControllerBehavior.currentExteriorBoss = null;
        NetworkManagerBehavior.allPlayersLoadedStableMainScene = true;
        NetworkManagerBehavior.crewMembers.Clear();
        NetworkManagerBehavior.numPlayersDead = 0;
        LobbyManagerBehavior.selectedVesselIndex = 0;
        GameSessionOptions.ClearAllStatics();

        NetworkManager manager = new GameObject("NetworkManager").AddComponent<NetworkManager>();
        // autoCreatePlayer is off, so no player prefab is needed; the player's networking is
        // created by hand below.
        manager.autoCreatePlayer = false;
        manager.StartHost();
        // The local player's networking only answers isServer here; its own start needs the player's whole rig.
        PlayerNetworking player = Networked<PlayerNetworking>("Player");
        player.enabled = false;
        NetworkManagerBehavior.myPlayerNetworking = player;
        NetworkManagerBehavior.crewMembers.Add(player.gameObject);
        GameControllerBehavior.gameSessionOptions = Networked<GameSessionOptions>("GameSessionOptions");

        sub = new GameObject("Submarine", typeof(BoxCollider2D));
        sub.tag = "Submarine";
        // The submarine starts at (270, -100, 0), the generator's own position and the place a
        // reset returns it to.
        sub.transform.position = new Vector3(270f, -100f, 0f);
        GameControllerBehavior.submarine = sub;
        GameObject breakZone = new GameObject("BreakZone", typeof(BoxCollider2D));
        breakZone.tag = "BreakZone";
        // Stats and shields hold their values; their frames drive the interior (alarms, depth record, shield sprites) that this scene lacks.
        SubStats stats = Networked<SubStats>("SubStats");
        stats.enabled = false;
        stats.subEnginePower = 1;
        stats.breakPrefab = PlayerLoop.CreatePrefab("Break", typeof(NetworkIdentity), typeof(BreakBehavior));
        // The break prefab's behavior is disabled, so breaks made from it do not run their own
        // frames.
        stats.breakPrefab.GetComponent<BreakBehavior>().enabled = false;
        GameControllerBehavior.subStats = stats;
        Camera camera = new GameObject("ExteriorCamera").AddComponent<Camera>();
        camera.transform.position = sub.transform.position;
        ExteriorCameraVariables.extCamera = camera;

        new GameObject("ExteriorColorOverlay", typeof(Image));
        new GameObject("ExteriorColorOverlayRenderTexture", typeof(Image));
        GameControllerBehavior.caveOverlayImage = new GameObject("CaveOverlay").AddComponent<Image>();
        new GameObject("AstarPath").AddComponent<AstarPath>().astarData.graphs = new Pathfinding.NavGraph[] { new Pathfinding.GridGraph() };
        GameObject graph = new GameObject("AStarFollower");
        graph.transform.SetParent(new GameObject("AStar").transform);
        GameControllerBehavior.aStarGenerator = graph.AddComponent<AStarFollowLevelGenerator>();

        aidm = Networked<AIDMBehavior>("AIDM");
        // Zero chances rule out branching paths, sub-biomes and time travelers, so each chunk
        // comes from one of the plain families.
        aidm.branchingPathChance = 0f;
        aidm.subBiomeChance = 0f;
        aidm.timeTravelerExtraChance = 0f;
        aidm.universalEnemies = new GameObject[0];
        // All regions share one list per difficulty, so an enemy's name shows its difficulty
        // whichever region is drawn.
        aidm.atlanticEnemiesEasy = aidm.arcticEnemiesEasy = aidm.stormyEnemiesEasy = new[] { Enemy("EasyFish") };
        aidm.atlanticEnemiesMedium = aidm.arcticEnemiesMedium = aidm.stormyEnemiesMedium = new[] { Enemy("MediumFish") };
        aidm.atlanticEnemiesHard = aidm.arcticEnemiesHard = aidm.stormyEnemiesHard = new[] { Enemy("HardFish") };
        // Ten copies of the given boss, which may be null, so every index in the list yields the
        // same boss.
        aidm.bossEnemies = Enumerable.Repeat(boss, 10).ToArray();

        GameObject genObject = new GameObject("ExteriorLevelGenerator", typeof(NetworkIdentity));
        genObject.transform.position = new Vector3(270f, -100f, 0f);
        trigger = new GameObject("BottomChunkLoadTrigger").AddComponent<BottomChunkLoadTriggerBehavior>();
        trigger.transform.SetParent(genObject.transform);
        // The trigger sits 150 units below the generator and moves with it.
        trigger.transform.localPosition = new Vector3(0f, -150f, 0f);
        generator = genObject.AddComponent<ExteriorLevelGeneratorBehavior>();
        generator.levelLength = levelLength;
        generator.FirstChunkPrefab = Chunk("FirstChunk");
        // A reset reuses the same first-chunk prefab, which gives FirstChunk(Clone) again.
        generator.FirstChunkAfterResetLevelGenerator = generator.FirstChunkPrefab;
        // The first chunk is already placed at the generator before any frame runs.
        generator.FirstChunkLoaded = UnityEngine.Object.Instantiate(generator.FirstChunkPrefab, genObject.transform.position, Quaternion.identity);
        generator.ExteriorChunkParent = new GameObject("ExteriorChunks");
        generator.chunkOverlayPrefab = PlayerLoop.CreatePrefab("ChunkOverlay", typeof(NetworkIdentity), typeof(SpriteRenderer), typeof(ExteriorChunkOverlayBehavior));
        ExteriorChunkOverlayBehavior overlay = generator.chunkOverlayPrefab.GetComponent<ExteriorChunkOverlayBehavior>();
        overlay.overlayColorsAtlantic = overlay.overlayColorsArctic = overlay.overlayColorsCursed = overlay.overlayColorsDark = overlay.overlayColorsBarnacle = overlay.overlayColorsMeteor = new[] { Scene.Sprite("overlay") };
        // Ten water sprites, water1 to water10, one for each water type from 1 to 10.
        waterTiles = Enumerable.Range(1, 10).Select(i => Scene.Sprite("water" + i)).ToArray();
        generator.waterTileTypes = waterTiles;
        generator.waterOverlayTypes = Enumerable.Range(1, 10).Select(i => Scene.Sprite("overlay" + i)).ToArray();
        generator.trenchWallTypes = generator.waterOverlayTypes;
        generator.trenchTopTypes = generator.waterOverlayTypes;
        generator.localTrenchTops = new SpriteRenderer[0];
        // The chunk families are private serialized fields, so Set fills them by reflection.
        Set(generator, "OChunks", new[] { Chunk("Open1"), Chunk("Open2") });
        Set(generator, "MChunks", new[] { Chunk("Medium1"), Chunk("Medium2") });
        Set(generator, "CChunks", new[] { Chunk("Tight1"), Chunk("Tight2") });
        Set(generator, "BranchingPathChunks", new[] { Chunk("Branch1"), Chunk("Branch2") });
        // Ten copies, so any index from 0 to 9 finds the same chunk.
        Set(generator, "PreBossChunks", Enumerable.Repeat(Chunk("PreBoss"), 10).ToArray());
        GameObject bossChunk = Chunk("BossArena");
        new GameObject("BossSpawnPoint").AddComponent<BossSpawnPointBehavior>().transform.SetParent(bossChunk.transform);
        bossChunk.GetComponentInChildren<BossSpawnPointBehavior>().myRocks = new GameObject[0];
        Set(generator, "BossChunks", Enumerable.Repeat(bossChunk, 10).ToArray());

        music = Networked<MusicManagerBehavior>("MusicManager");
        music.musicPlayer = music.gameObject.AddComponent<AudioSource>();
        // BossKilledMusic is registered under its own name, while both boss-music keys map to
        // clips named BossMusic.
        Resources.Register("BossKilledMusic", AudioClip.Create("BossKilledMusic", 10, 1, 44100, false));
        foreach (string clip in new[] { "AtlanticBossMusic", "GenericBossMusic" })
        {
            Resources.Register(clip, AudioClip.Create("BossMusic", 10, 1, 44100, false));
        }
        GameObject canvas = new GameObject("BossCanvas", typeof(Animator));
        // The canvas children are created before BossCanvasBehavior is added, so they already
        // exist when it starts.
        new GameObject("BossName", typeof(Text)).transform.SetParent(canvas.transform);
        GameObject panel = new GameObject("BossUIPanel");
        panel.transform.SetParent(canvas.transform);
        new GameObject("Health").transform.SetParent(panel.transform);
        bossCanvas = canvas.AddComponent<BossCanvasBehavior>();
        // Spawns the NetworkIdentity objects created so far. The shield below is made afterwards
        // and has no NetworkIdentity.
        NetworkServer.SpawnObjects();
        ShieldBehavior shield = new GameObject("Shield").AddComponent<ShieldBehavior>();
        shield.enabled = false;
        GameControllerBehavior.shieldBehavior = shield;

        // Thirty frames let the components start and the generator settle before the test proper
        // begins.
        PlayerLoop.Step(30);
    }
}
