using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

// Pickups, treasure, gold and the particle pool, on the in-process host with the local player.
public class ItemsTests : GameTest
{
    /// <summary>
    /// Set by StartGame from NetworkManagerBehavior.myPlayerNetworking; it stays null in tests that
    /// skip StartGame, such as the relic editor and particle tests.
    /// </summary>
    private PlayerNetworking player;
    /// <summary>
    /// Sent with OnTriggerStay2D to act as the local player touching a chest or gold.
    /// </summary>
    private Collider2D playerCollider;

    // The host, its local player, the activity log and the submarine's stats, as the game scene holds them.
    private void StartGame()
    {
        Steamworks.SteamAPI.Init();
        // The prefab gets its tag, its Renderers child and its prefab references before StartHost,
        // which spawns the local player from manager.playerPrefab.
        GameObject prefab = PlayerLoop.CreatePrefab("Player", typeof(NetworkIdentity), typeof(PlayerNetworking), typeof(BoxCollider2D));
        prefab.tag = "Player";
        PlayerLoop.CreatePrefab("Renderers").transform.SetParent(prefab.transform);
        prefab.GetComponent<PlayerNetworking>().GameSessionOptionsPrefab = PlayerLoop.CreatePrefab("GameSessionOptions", typeof(NetworkIdentity));
        prefab.GetComponent<PlayerNetworking>().LoaderPrefab = PlayerLoop.CreatePrefab("Loader", typeof(NetworkIdentity));
        NetworkManagerBehavior manager = new GameObject("NetworkManager", typeof(NetworkDiscovery)).AddComponent<NetworkManagerBehavior>();
        manager.playerPrefab = prefab;
        manager.StartHost();

        Scene.Add<ActivityLogBehavior>("ActivityLog").activityTextPrefab = PlayerLoop.CreatePrefab("ActivityText", typeof(Text));
        new GameObject("UpgradeText");
        LobbyManagerBehavior.selectedVesselIndex = 0;
        Spawn<XPHandler>("XPHandler");
        SubStats stats = Spawn<SubStats>("SubStats");
        stats.subAlarmInterior = stats.gameObject.AddComponent<AudioSource>();
        stats.subAlarmExterior = new GameObject("ExteriorAlarm", typeof(AudioSource)).GetComponent<AudioSource>();
        // Two steps run the player loop so the host's local player exists before
        // myPlayerNetworking is read.
        PlayerLoop.Step(2);
        player = NetworkManagerBehavior.myPlayerNetworking;
        playerCollider = player.GetComponent<Collider2D>();
    }

    // A networked scene object with its sprite and highlight, spawned by the server.
    private static T Spawn<T>(string name) where T : NetworkBehaviour
    {
        GameObject go = new GameObject(name, typeof(NetworkIdentity), typeof(SpriteRenderer));
        T behaviour = go.AddComponent<T>();
        GameObject highlight = new GameObject("Highlight");
        highlight.transform.SetParent(go.transform);
        // Only PickupParent subclasses get the child as interactionHighlight; other behaviours
        // still get the child, but nothing refers to it.
        if (behaviour is PickupParent pickup)
        {
            pickup.interactionHighlight = highlight;
        }
        // Callers set remaining fields, such as amounts or chances, after this returns and before
        // their next PlayerLoop.Step.
        NetworkServer.Spawn(go);
        return behaviour;
    }

    /// <summary>
    /// Matches whole lines exactly, so a message with extra text around it is not found. It needs
    /// StartGame to have set GameControllerBehavior.activityLog, which GameTest resets to null.
    /// </summary>
    private static bool LogShows(string text)
    {
        foreach (Text line in GameControllerBehavior.activityLog.GetComponentsInChildren<Text>())
        {
            if (line.text == text)
            {
                return true;
            }
        }
        return false;
    }

    [Fact]
    public void HullUpgradePickedUpRaisesTheSubmarineHullUntilItsCap()
    {
        StartGame();
        SubStats stats = GameControllerBehavior.subStats;
        UpgradeHullBehavior hull = Spawn<UpgradeHullBehavior>("HullUpgrade");
        hull.upgradeTextString = "Hull Upgraded!";
        PlayerLoop.Step();

        player.CallCmdGrabPickup(hull.gameObject, player.gameObject);
        PlayerLoop.Step();

        // A single pickup is expected to bring numHullUpgrades to 2, maxSubHealth to 60 and
        // upgrade XP to 25. It also removes the SpriteRenderer at once, while the object itself
        // lingers.
        Assert.Equal(2, stats.numHullUpgrades);
        Assert.Equal(60, stats.maxSubHealth);
        Assert.True(LogShows("Hull Upgraded!"));
        Assert.Equal(25, GameControllerBehavior.xpHandler.GetFinalXPBreakdown().upgradeXP);
        Assert.Null(hull.GetComponent<SpriteRenderer>());

        // A second grab of the already used pickup must not count again; the object is destroyed
        // only after 151 more steps.
        player.CallCmdGrabPickup(hull.gameObject, player.gameObject);
        Assert.Equal(2, stats.numHullUpgrades);
        PlayerLoop.Step(151);
        Assert.True(hull == null);

        // At the cap, a freshly spawned hull upgrade reports itself unusable.
        stats.numHullUpgrades = stats.maxHullUpgrades;
        Assert.False(Spawn<UpgradeHullBehavior>("SecondHull").IsUsable());
    }

    [Fact]
    public void ElixirsRaiseThePickingPlayersBoostersAndAreRemoved()
    {
        StartGame();
        // The boosters are static and outlive each test, so they are zeroed to make the expected
        // totals exact.
        GlobalStats.breathBooster = 0;
        GlobalStats.repairBooster = 0;
        BreathElixirBehavior breath = Spawn<BreathElixirBehavior>("BreathElixir");
        breath.breathBoostAmount = 20;
        RepairElixirBehavior repair = Spawn<RepairElixirBehavior>("RepairElixir");
        repair.repairBoostAmount = 3;
        PlayerLoop.Step();

        player.CallCmdGrabPickup(breath.gameObject, player.gameObject);
        player.CallCmdGrabPickup(repair.gameObject, player.gameObject);
        PlayerLoop.Step();

        Assert.Equal(20, GlobalStats.breathBooster);
        Assert.Equal(3, GlobalStats.repairBooster);
        Assert.Equal(20, GameControllerBehavior.xpHandler.GetFinalXPBreakdown().potionXP);
        Assert.True(LogShows("Breath Boosted!") && LogShows("Repair Boosted!"));
        // The breath elixir is expected to stay as an object flagged pickedUp, while the repair
        // elixir is destroyed within the single step.
        Assert.True(breath.pickedUp && repair == null);
    }

    [Fact]
    public void LaserModPickedUpSetsTheSubmarinesModOnce()
    {
        StartGame();
        LaserModPickup laser = Spawn<LaserModPickup>("LaserMod");
        laser.upgradeTextString = "Laser Torpedoes!";
        PlayerLoop.Step();
        Assert.True(laser.IsUsable());

        player.CallCmdGrabPickup(laser.gameObject, player.gameObject);
        PlayerLoop.Step();

        Assert.True(GameControllerBehavior.subStats.laserMod);
        Assert.True(LogShows("Laser Torpedoes!"));
        // Once laserMod is set, any new laser pickup is unusable, so the mod is granted only once.
        Assert.False(Spawn<LaserModPickup>("SecondLaserMod").IsUsable());
    }

    [Fact]
    public void PetPickupMarksAPetSeenAndLetsItFollowUntilItFloatsAway()
    {
        StartGame();
        // Seen flags are saved to playeritems.dat, so birdPet1 is reset to unseen before the
        // pickup is spawned.
        PublicItemVariables.SetSeen(PublicItemVariables.Items.birdPet1, false);
        GameObject petPrefab = PlayerLoop.CreatePrefab("BirdPet", typeof(PetBehavior));
        Scene.Add<PetFactory>("PetFactory").petList = new System.Collections.Generic.List<PetFactory.PetInfo> { new PetFactory.PetInfo { petType = PetType.birdPet1, petItemEnum = PublicItemVariables.Items.birdPet1, prefab = petPrefab } };
        Scene.Add<AchievementManagerBehavior>("AchievementManager");
        PlayerLoop.Step();

        PetPickupBehavior pickup = Spawn<PetPickupBehavior>("PetPickup");
        // No grab call is made: two steps after spawning are enough for the pickup to mark the pet
        // seen, save, and create the pet from PetFactory's one-entry list.
        PlayerLoop.Step(2);

        Assert.True(PublicItemVariables.GetSeen(PublicItemVariables.Items.birdPet1));
        Assert.NotEmpty(Directory.GetFiles(DataFolder, "playeritems.dat.bak*", SearchOption.AllDirectories));
        PetBehavior pet = UnityEngine.Object.FindObjectOfType<PetBehavior>();
        Assert.Equal(pickup.transform, pet.playerPetPointToFollow);
        // The pickup rises and the pet follows its transform; both are expected to be gone after
        // 150 more steps.
        Assert.True(pickup.transform.position.y > 0f);
        PlayerLoop.Step(150);
        Assert.True(pickup == null && pet == null);
    }

    [Fact]
    public void RelicFoundUnlocksALockedRelicOfTheWaterAndSavesIt()
    {
        StartGame();
        // Relic unlocks and the relic statics persist between tests, so every relic is locked and
        // the statics are cleared first.
        foreach (RelicsController.RELICS r in Enum.GetValues(typeof(RelicsController.RELICS)))
        {
            RelicsController.SetUnlocked(r, false);
        }
        Relic_InGameBehavior.ClearAllStatics();
        // With water type 1 and areaTypeChance 1, the test expects the relic found to be an
        // Atlantean one.
        Scene.Add<AIDMBehavior>("AIDM").currentWaterType = 1;
        PlayerLoop.Step();

        Relic_InGameBehavior relic = Spawn<Relic_InGameBehavior>("Relic");
        relic.areaTypeChance = 1;
        PlayerLoop.Step();

        RelicsController.Relic found = RelicsController.GetRelic(Relic_InGameBehavior.lastSeenRelic);
        Assert.True(Relic_InGameBehavior.seenRelic);
        Assert.True(found.unlocked);
        Assert.Equal(RelicsController.RELIC_TYPE.Atlantean, found.type);
        Assert.True(LogShows("New Relic Unlocked! (R) to View"));
        Assert.NotEmpty(Directory.GetFiles(DataFolder, "relics.dat.bak*", SearchOption.AllDirectories));

        foreach (RelicsController.RELICS r in Enum.GetValues(typeof(RelicsController.RELICS)))
        {
            RelicsController.SetUnlocked(r, true);
        }
        // With every relic unlocked, a new relic has nothing to give, and it is expected to
        // destroy itself within two steps.
        Relic_InGameBehavior none = Spawn<Relic_InGameBehavior>("NoRelicLeft");
        none.areaTypeChance = 1;
        PlayerLoop.Step(2);
        Assert.True(none == null);
    }

    [Fact]
    public void TheRelicEditorSavesARelicThatLoadsBackAndAnUnsavedOneReadsAsNotFound()
    {
        // Needs no host or scene, since the editor saves and loads by relic name alone.
        RelicEditorUIController.SaveData(RelicsController.RELIC_TYPE.Frozen, "Frozen_Traveller", "Found in the ice.");

        RelicData loaded = RelicEditorUIController.LoadData("Frozen_Traveller");
        Assert.Equal((RelicsController.RELIC_TYPE.Frozen, "Frozen_Traveller", "Found in the ice."), (loaded.relicType, loaded.relicName, loaded.relicDescription));
        // A name that was never saved still loads as a RelicData, whose relicName is the not-found
        // text.
        Assert.Equal("Not Found...", RelicEditorUIController.LoadData("SOS").relicName);
    }

    [Fact]
    public void TreasureChestOpensForTheLocalPlayersInteractKeyAndDropsItsLoot()
    {
        StartGame();
        // These statics persist between tests, so the water type and the chat flag are set
        // explicitly before the chest is used.
        CaveGenerationAdvisorBehavior.waterType = 0;
        ChatBoxSwitch.isChatting = false;
        // Built by hand rather than through Spawn, because the chest needs a collider, an audio
        // source, an Animator child and its own highlight, and Spawn adds none of them.
        TreasureChestBehavior chest = new GameObject("Chest", typeof(NetworkIdentity), typeof(BoxCollider2D), typeof(AudioSource), typeof(TreasureChestBehavior)).GetComponent<TreasureChestBehavior>();
        chest.transform.position = new Vector3(4f, 2f, 0f);
        new GameObject("ChestArt", typeof(Animator)).transform.SetParent(chest.transform);
        chest.interactionHighlight = new GameObject("Highlight");
        chest.myCollider = chest.GetComponent<BoxCollider2D>();
        chest.openSound = chest.GetComponent<AudioSource>();
        chest.myLoot = new[] { PlayerLoop.CreatePrefab("Loot", typeof(NetworkIdentity)) };
        NetworkServer.Spawn(chest.gameObject);
        PlayerLoop.Step();

        // E is held while the player's collider is reported inside the trigger; the chest opens on
        // the next step.
        Input.Press(KeyCode.E);
        chest.SendMessage("OnTriggerStay2D", playerCollider);
        PlayerLoop.Step();

        GameObject loot = GameObject.Find("Loot(Clone)");
        // The loot lands 0.1 above the chest's (4, 2), at y 2.1, and has a valid netId, so it was
        // spawned on the network.
        Assert.Equal(new Vector3(4f, 2.1f, 0f), loot.transform.position);
        Assert.NotEqual(NetworkInstanceId.Invalid, loot.GetComponent<NetworkIdentity>().netId);
        Assert.True(chest.open);
        Assert.True(chest.GetComponentInChildren<Animator>().GetBool("Open"));
        Assert.False(chest.myCollider.enabled);
        Assert.True(chest.openSound.isPlaying);
    }

    [Fact]
    public void GoldTouchedByTheLocalPlayerGoesToEveryPlayersPurse()
    {
        StartGame();
        GoldControllerBehavior.ClearAllStatics();
        // With a multiplier of 1.5 and a fixed range of 10, the expected payout is 10 × 1.5 = 15.
        AIDMBehavior.goldMultiplier = 1.5f;
        GoldBehavior gold = Spawn<GoldBehavior>("Gold");
        gold.minRange = gold.maxRange = 10;
        PlayerLoop.Step();

        // A touch right after spawning pays nothing yet. After 10 steps, two touches together
        // still pay only once, leaving 15 in total, and the gold is destroyed.
        gold.SendMessage("OnTriggerStay2D", playerCollider);
        Assert.Equal(0, GoldControllerBehavior.gold);
        PlayerLoop.Step(10);
        gold.SendMessage("OnTriggerStay2D", playerCollider);
        gold.SendMessage("OnTriggerStay2D", playerCollider);
        PlayerLoop.Step();

        Assert.Equal(15, GoldControllerBehavior.gold);
        Assert.True(gold == null);
    }

    [Fact]
    public void AnUpgradeCrateBrokenWhenNoUpgradeIsUsableDropsTheGemPile()
    {
        StartGame();
        PickupManagerBehavior pickups = Scene.Add<PickupManagerBehavior>("PickupManager");
        // No upgrade pickups are set up in this scene, so when the crate breaks, the failsafe pile
        // is the drop the test expects.
        pickups.failsafeRubyPile = PlayerLoop.CreatePrefab("GemPile", typeof(NetworkIdentity));
        UpgradeCrateBehavior crate = Spawn<UpgradeCrateBehavior>("UpgradeCrate");
        crate.gameObject.AddComponent<Rigidbody2D>();
        PlayerLoop.Step();

        // Three hits of 1 damage, each followed by 50 steps, are expected to break and destroy the
        // crate.
        for (int hit = 0; hit < 3; hit++)
        {
            crate.ApplyDamage(1, true, crate.transform.position, null);
            PlayerLoop.Step(50);
        }

        Assert.True(crate == null);
        Assert.NotNull(GameObject.Find("GemPile(Clone)"));
    }

    [Fact]
    public void ParticleFactoryHandsOutASparkAndTakesItBackWhenSpent()
    {
        // Each name is first registered with a bare prefab before Initialize. The spark body and
        // tail are then registered again with the components a spark needs.
        string[] names = { "obj_SparkBody", "obj_SparkTail", "obj_BlastRock", "obj_WaterDrop", "obj_GoreBody", "obj_GoreTail", "obj_Bubble", "obj_BubbleInterior", "obj_VentSmoke", "obj_VentEmber", "obj_GoreTailInterior", "obj_GoreProducer" };
        foreach (string name in names)
        {
            Resources.Register(name, PlayerLoop.CreatePrefab(name));
        }
        GameObject sparkPrefab = PlayerLoop.CreatePrefab("obj_SparkBody", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(SparkBehavior));
        // With d_scale 0.25, the spark is still active after one step and inactive after four,
        // when it is expected back in the pool.
        sparkPrefab.GetComponent<SparkBehavior>().d_scale = 0.25f;
        Resources.Register("obj_SparkBody", sparkPrefab);
        Resources.Register("obj_SparkTail", PlayerLoop.CreatePrefab("obj_SparkTail", typeof(SpriteRenderer), typeof(SparkTailBehavior)));
        new GameObject("Particle effects");
        ParticleFactory.Initialize();

        SparkBehavior spark = (SparkBehavior)ParticleFactory.GetParticle(new Vector3(1f, 2f, 0f), ParticleType.SPARK_BODY);
        Assert.True(spark.gameObject.activeSelf);
        Assert.Equal(new Vector3(1f, 2f, 0f), spark.transform.position);
        PlayerLoop.Step();
        Assert.True(spark.gameObject.activeSelf);
        PlayerLoop.Step(3);

        Assert.False(spark.gameObject.activeSelf);
        // The pool hands the same inactive spark back for the next request instead of creating a
        // new one.
        Assert.Same(spark, ParticleFactory.GetParticle(Vector3.zero, ParticleType.SPARK_BODY));

        // The spark goes with its scene and no longer hears the next scene change.
        PlayerLoop.LoadScene("Empty");
        Assert.True(spark == null);
    }
}
