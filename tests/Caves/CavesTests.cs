/*
 * Drives the game's cave, shop and altar behaviours through a host started in process, stepping
 * frames with PlayerLoop and pressing keys through Input. The constructor clears the static state
 * these behaviours share before each test. Then a builder (CaveEntrance, ShopWithPlayerInFront or
 * AncientOneInterior) calls StartHost and assembles the scene objects and prefabs the behaviours
 * look up, wiring them into GameControllerBehavior's static fields. Each test triggers the
 * behaviour by a trigger message, a held or tapped key, or a command called on the local
 * PlayerNetworking. It then asserts on static flags, positions and spawned objects after a fixed
 * number of frames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

// Caves and civilizations on the in-process host: a cave generated from its seed and populated, entering and leaving it
// through the hatch, a civilization shop selling an item, and the two endings at the altar.
public class CavesTests : GameTest
{
    /// <summary>
    /// The local player of the host that StartHost starts. It stays null until a test calls
    /// StartHost, and Crew, the position asserts and the interaction areas all depend on it.
    /// </summary>
    private GameObject player;

    /// <summary>
    /// xUnit builds a new instance for every test, so the statics are cleared before each test;
    /// static fields would otherwise carry over between tests in the same process.
    /// </summary>
    public CavesTests()
    {
        ResetStatics();
    }

    /// <summary>
    /// Clears every static cache, reference and flag these tests read or the game sets, so nothing
    /// from an earlier test leaks in. GeneratedCave also calls it before each of its generations
    /// within one test.
    /// </summary>
    private static void ResetStatics()
    {
        CaveChunkBehavior.ClearAllStatics();
        GoldControllerBehavior.ClearAllStatics();
        CaveGenerationAdvisorBehavior.ClearAllStatics();
        SubmarineHatchBehavior.ClearAllStatics();
        CaveSceneBehavior.ClearAllStatics();
        ShopCaseBehavior.ClearAllStatics();
        // StartHost asserts that myLocalPlayer is set after hosting, which only shows anything if
        // the previous host's player has been cleared here first.
        NetworkManagerBehavior.myLocalPlayer = null;
        NetworkManagerBehavior.myPlayerNetworking = null;
        NetworkManagerBehavior.allPlayersInGame.Clear();
        NetworkManagerBehavior.crewMembers.Clear();
        GameControllerBehavior.AIDM = null;
        GameControllerBehavior.pickupManager = null;
        GameControllerBehavior.caveScene = null;
        // Both ending flags start false, so each altar test can assert that exactly one of them
        // was raised.
        GameControllerBehavior.goodEnding = false;
        GameControllerBehavior.badEnding = false;
        AncientOneInteriorBehavior.runningAncientOneInteriorScene = false;
        AIDMBehavior.inCave = false;
        AIDMBehavior.inCiv = false;
        ChatBoxSwitch.isChatting = false;
        MoveCharacter.viewingSub = false;
    }

    [Fact]
    public void HoldingInteractAtAShopCasePaysItsPriceInGoldAndSpawnsTheItem()
    {
        // 1000 gold is taken to cover the price, so the whole purchase can finish while the key is
        // held.
        ShopCaseBehavior shop = ShopWithPlayerInFront(1000);

        // One player pays a quarter of the listed price of the item type the case picked.
        int listed = new Dictionary<ShopCaseBehavior.ShopItemType, int> { [ShopCaseBehavior.ShopItemType.CONSUMABLE] = shop.consumablePrice, [ShopCaseBehavior.ShopItemType.HANDHELDITEM] = shop.handheldItemPrice,
            [ShopCaseBehavior.ShopItemType.MERCENARY] = shop.mercenaryPrice, [ShopCaseBehavior.ShopItemType.PLAYERUPGRADE] = shop.playerUpgradePrice, [ShopCaseBehavior.ShopItemType.SUBUPGRADE] = shop.subUpgradePrice,
            [ShopCaseBehavior.ShopItemType.TORPEDOMOD] = shop.torpedoModPrice, [ShopCaseBehavior.ShopItemType.WEAPONSWAP] = shop.weaponSwapPrice }[shop.myItemType];
        // Recomputes the case's price from the listed price of the item type it picked: a listed
        // price of 400 gives RoundToInt(100f) = 100.
        Assert.Equal(Mathf.RoundToInt(listed / 4f), shop.originalPrice);
        Assert.Equal(shop.originalPrice, shop.currentPrice);
        // Pressed and never released, so E stays held through all 100 frames, unlike Tap, which
        // releases it after one.
        Input.Press(KeyCode.E);
        PlayerLoop.Step(100);

        Assert.True(shop.paid);
        Assert.Equal(0, shop.currentPrice);
        // The gold left is 1000 minus exactly the original price, e.g. 900 for a price of 100, so
        // the case took no more than it asked.
        Assert.Equal(1000 - shop.originalPrice, GoldControllerBehavior.gold);
        Assert.False(shop.inUse);
        // Exactly one pickup appears at the case's spawn point, matched by PickupsAt within 0.01
        // units.
        Assert.Single(PickupsAt(shop.spawnPointRenderer.transform.position));
    }

    [Fact]
    public void AShopCaseTakesNoMoreGoldThanThePlayerHasNorMoreThanItsPrice()
    {
        // 50 gold is taken to be below the case's price, so holding interact drains all of it
        // without finishing the purchase.
        ShopCaseBehavior shop = ShopWithPlayerInFront(50);
        Input.Press(KeyCode.E);
        PlayerLoop.Step(100);

        Assert.Equal(0, GoldControllerBehavior.gold);
        // What was paid comes off the remaining price: with an original price of 100, currentPrice
        // drops to 50.
        Assert.Equal(shop.originalPrice - 50, shop.currentPrice);
        Assert.False(shop.paid);
        Assert.Empty(PickupsAt(shop.spawnPointRenderer.transform.position));

        // The remainder is then paid by calling the payment command directly with far more gold
        // than needed. Only the remaining price is taken, so with a price of 100 the gold goes
        // from 5000 to 4950.
        GoldControllerBehavior.gold = 5000;
        NetworkManagerBehavior.myPlayerNetworking.CallCmdPayCase(player, shop.gameObject, 5000);
        Assert.Equal(5000 - (shop.originalPrice - 50), GoldControllerBehavior.gold);
        Assert.True(shop.paid);
    }

    [Fact]
    public void ACrewBotPlacingItsPhonographAtTheAltarStartsTheGoodEndingAndSeatsTheCrewAtTheTable()
    {
        // Builds the host, the altar and an interior with two chairs; the local player must be in
        // crewMembers for Crew to pick its chair.
        AltarBehavior altar = AncientOneInterior();
        GameObject bot = new GameObject("Bot", typeof(NetworkIdentity), typeof(NPC_ModuleController));
        bot.AddComponent<NPC_Module_Weapons>().enabled = false;
        NetworkServer.Spawn(bot);

        NetworkManagerBehavior.myPlayerNetworking.CallCmdSetAltarPickup(bot); // as NPC_Module_AI does on reaching the altar
        // Set by the bot, the altar shows its phonograph and raises goodEnding while badEnding
        // stays false.
        Assert.True(altar.pickedUp);
        Assert.True(altar.phonograph.activeSelf);
        Assert.True(GameControllerBehavior.goodEnding);
        Assert.False(GameControllerBehavior.badEnding);
        Assert.True(AncientOneInteriorBehavior.runningAncientOneInteriorScene);

        // After 300 frames the player sits at the chair matching its index in crewMembers; e.g.
        // index 1 lands on Chair1 at (-1, 60).
        PlayerLoop.Step(300);
        Assert.Equal(GameControllerBehavior.ancientOneInterior.chairs[Crew(player)].position, player.transform.position);
        Assert.True(player.GetComponent<MoveCharacter>().atDinner);
        // The good ending's video object is still inactive at this point.
        Assert.False(GameControllerBehavior.goodEndingVideoPlayer.gameObject.activeSelf);
    }

    [Fact]
    public void APlayerLayingAnItemOnTheAltarStartsTheBadEndingAndFloatsTheCrewIntoSpace()
    {
        AltarBehavior altar = AncientOneInterior();
        HandleWeapons hands = player.GetComponent<HandleWeapons>();
        hands.item1 = Scene.Add<WrenchBehavior>("Wrench");
        hands.item1.myItemType = ItemType.wrench;
        // The space has two player spots, (10, 300) and (12, 300), one per crew index, and cave
        // bounds of its own.
        BadEndingSpaceBehavior space = Scene.Add<BadEndingSpaceBehavior>("Space");
        space.playerSpots = new[] { At(Child(space.gameObject, "Spot0"), 10f, 300f).transform, At(Child(space.gameObject, "Spot1"), 12f, 300f).transform };
        space.caveUpperLeft = Child(space.gameObject, "SpaceUL");
        // Starts inactive so the final assert can show that the ending switched it on.
        space.caveUpperLeft.SetActive(false);
        space.caveLowerRight = Child(space.gameObject, "SpaceLR");

        // E is held while the altar is told the player's collider is inside its trigger. This
        // reproduces standing at the altar with interact pressed, without a physics step.
        Input.Press(KeyCode.E);
        altar.SendMessage("OnTriggerStay2D", player.GetComponent<Collider2D>());
        Assert.True(altar.pickedUp);
        Assert.False(altar.phonograph.activeSelf);
        Assert.True(GameControllerBehavior.badEnding);
        Assert.False(GameControllerBehavior.goodEnding);
        Assert.Null(hands.item1);
        // The item lands as a clone of the first drop prefab, Drop0, placed at the altar's item
        // placement (5, 62).
        GameObject laid = GameObject.Find("Drop0(Clone)");
        Assert.Equal(altar.itemPlacement.position, laid.transform.position);
        // Zero gravity keeps the laid item from being pulled off its placement point.
        Assert.Equal(0f, laid.GetComponent<Rigidbody2D>().gravityScale);

        // The portal flag on the altar's Animator is set within 201 frames of laying the item.
        PlayerLoop.Step(201);
        Assert.True(altar.GetComponent<Animator>().GetBool("OpenPortal"));
        // 150 frames later, 351 in all, the player has a SpaceBehavior and stands on the spot
        // matching its crew index. The active cave bounds have moved from the interior to space.
        PlayerLoop.Step(150);
        Assert.NotNull(player.GetComponent<SpaceBehavior>());
        Assert.Equal(space.playerSpots[Crew(player)].position, player.transform.position);
        Assert.False(GameControllerBehavior.ancientOneInterior.caveUpperLeft.activeSelf);
        Assert.True(space.caveUpperLeft.activeSelf);
    }

    // The Ancient One's interior as its cave prefab holds it: the altar (its phonograph hidden), the table's chairs, the good ending's video.
    private AltarBehavior AncientOneInterior()
    {
        // The host comes first, because the drop prefabs are set on the local player's
        // PlayerNetworking.
        StartHost();
        PlayerNetworking networking = NetworkManagerBehavior.myPlayerNetworking;
        // One drop prefab for every ItemType value from 0 up to and including none. Each has a
        // Rigidbody2D so the laid item's gravity can be checked.
        networking.itemDropPrefabs = new GameObject[(int)ItemType.none + 1];
        for (int i = 0; i < networking.itemDropPrefabs.Length; i++)
        {
            networking.itemDropPrefabs[i] = PlayerLoop.CreatePrefab("Drop" + i, typeof(NetworkIdentity), typeof(Rigidbody2D));
        }
        // The interior camera follower and exterior camera are set as statics, and the good ending
        // is given a video player.
        GameControllerBehavior.interiorCameraFollower = Inactive<FollowPlayer>("obj_CameraFollower");
        ExteriorCameraVariables.extCamera = Scene.Add<Camera>("ExteriorCamera");
        Scene.Add<GoodEndingSetter>("GoodEnding").videoPlayer = Scene.Add<UnityEngine.Video.VideoPlayer>("Video");

        AncientOneInteriorBehavior interior = Scene.Add<AncientOneInteriorBehavior>("AncientOneInterior");
        // Two chairs at (-3, 60) and (-1, 60), indexed by crew position; a crew index above 1
        // would have no chair.
        interior.chairs = new[] { At(Child(interior.gameObject, "Chair0"), -3f, 60f).transform, At(Child(interior.gameObject, "Chair1"), -1f, 60f).transform };
        interior.caveUpperLeft = Child(interior.gameObject, "CaveUL");
        interior.caveLowerRight = Child(interior.gameObject, "CaveLR");

        GameObject go = new GameObject("Altar", typeof(NetworkIdentity), typeof(Animator), typeof(AudioSource));
        AltarBehavior altar = go.AddComponent<AltarBehavior>();
        altar.itemPlacement = At(Child(go, "ItemPlacement"), 5f, 62f).transform;
        altar.portalSound = go.GetComponent<AudioSource>();
        altar.phonograph = Child(go, "Phonograph");
        // Hidden at the start: the good ending must show it, and the bad ending must leave it
        // hidden.
        altar.phonograph.SetActive(false);
        altar.interactionHighlight = Child(go, "Highlight");
        NetworkServer.Spawn(go);
        PlayerLoop.Step(2);
        return altar;
    }

    private static int Crew(GameObject member)
    {
        // IndexOf answers -1 for a non-member, and the assertion stops that -1 from being used as
        // an index into chairs or playerSpots.
        int index = NetworkManagerBehavior.crewMembers.IndexOf(member);
        Assert.True(index >= 0);
        return index;
    }

    [Fact]
    public void TheSubmarineEnteringACaveLoadsItAndTheCrewGoesThroughTheHatchAndBackBeforeItLeaves()
    {
        // Seed 777 only has to produce a cave here; the generation test is the one that compares
        // seeds.
        CaveBehavior entrance = CaveEntrance(777);
        // The submarine's collider is sent into the entrance's trigger as a message, which runs
        // the entrance's handler without a physics step.
        entrance.SendMessage("OnTriggerEnter2D", GameControllerBehavior.submarine.GetComponent<Collider2D>());
        PlayerLoop.Step(3);
        Assert.True(AIDMBehavior.inCave);
        Assert.Equal("CaveScenePrefab(Clone)", GameControllerBehavior.caveScene.instantiatedCaveScene.name);
        // Engine power is cut to 0, and the submarine is held one unit above the hold point: (20,
        // -21) plus up gives (20, -20).
        Assert.Equal(0, GameControllerBehavior.subStats.subEnginePower);
        Assert.Equal(entrance.holdCavePosition.transform.position + Vector3.up, GameControllerBehavior.submarine.transform.position);
        // Another 30 frames pass before the hatch reports the cave ready.
        PlayerLoop.Step(30);
        Assert.True(SubmarineHatchBehavior.caveIsReady);

        // Interact at the hatch takes the player down into the cave; with engine power back the submarine still waits for it.
        Tap(KeyCode.E);
        // 26 frames after the tap the player stands on the cave's arrival point, and HandleCaves
        // marks it as in the cave.
        PlayerLoop.Step(26);
        Assert.Equal(GameControllerBehavior.cavePlayerSpawnPoint.transform.position, player.transform.position);
        Assert.True(player.GetComponent<HandleCaves>().inCave);
        GameControllerBehavior.subStats.subEnginePower = 1;
        PlayerLoop.Step(60);
        Assert.True(AIDMBehavior.inCave);

        // Interact at the arrival spot takes it back up to the hatch, and the submarine leaves the cave.
        Tap(KeyCode.E);
        // 26 frames after this tap the player is back at the hatch spawn point, (0, -1) in the
        // world.
        PlayerLoop.Step(26);
        Assert.Equal(GameControllerBehavior.hatchBehavior.hatchSpawnPoint.transform.position, player.transform.position);
        // Six more frames let the submarine leave: the cave scene is gone, the cave is no longer
        // ready, and the submarine sits at the leave point (26, -20).
        PlayerLoop.Step(6);
        Assert.False(AIDMBehavior.inCave);
        // Uses == rather than Assert.Null because a destroyed Unity object compares equal to null
        // while the reference itself is not null.
        Assert.True(GameControllerBehavior.caveScene.instantiatedCaveScene == null);
        Assert.False(SubmarineHatchBehavior.caveIsReady);
        Assert.Equal(entrance.leaveCavePosition.transform.position, GameControllerBehavior.submarine.transform.position);
        // Once the submarine has left, the entrance's light is off and its sprite is the caved-in
        // sprite.
        Assert.False(entrance.entranceLight.activeSelf);
        Assert.Same(entrance.cavedInSprite, entrance.GetComponent<SpriteRenderer>().sprite);
    }

    [Fact]
    public void ACaveIsGeneratedFromItsSeedIntoChunksThatArePopulatedAlikeForTheSameSeed()
    {
        List<string> first = GeneratedCave(777);
        // Eight chunks: CavePrefab sets chunkNumber to 4 with a second floor, and places four
        // spawners on each of the two floors.
        Assert.Equal(8, CaveGenerationAdvisorBehavior.spawnedChunks.Count);
        // Exactly one down chunk and one up chunk are placed, both at the same x, so the two
        // floors meet in one column.
        float down = Assert.Single(CaveGenerationAdvisorBehavior.spawnedChunks, c => c.name == "ChunkDown(Clone)").transform.position.x;
        Assert.Equal(down, Assert.Single(CaveGenerationAdvisorBehavior.spawnedChunks, c => c.name == "ChunkUp(Clone)").transform.position.x);
        // Each chunk is given a seed of its own, and none of them is zero.
        Assert.All(CaveGenerationAdvisorBehavior.spawnedChunks, c => Assert.NotEqual(0, c.GetComponent<CaveChunkBehavior>().seed));
        Assert.True(SubmarineHatchBehavior.caveIsReady);
        Assert.Contains(first, o => o.StartsWith("Enemy"));
        Assert.Contains(first, o => o.StartsWith("Deco"));
        // The list is sorted, so matching it against its Distinct sequence shows that no two
        // decorations share both name and position.
        Assert.Equal(first.Where(o => o.StartsWith("Deco")).Distinct(), first.Where(o => o.StartsWith("Deco")));
        // Splitting at the first '(' strips the clone suffix and the position, so a string
        // starting "Gold(Clone)" yields "Gold".
        Assert.Contains(first, o => new[] { "Battery", "Potion", "Barrel", "Fuel", "Rubble", "Gold", "Chest" }.Contains(o.Split('(')[0]));
        // The host's own player is recorded as having loaded the cave.
        Assert.Contains(NetworkManagerBehavior.myLocalPlayer, NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().playersLoadedCave);

        // PlayerLoop.Reset before each later generation, together with ResetStatics inside
        // GeneratedCave, makes each run build its cave afresh. The same seed must then give the
        // identical sorted list, and another seed a different one.
        PlayerLoop.Reset();
        Assert.Equal(first, GeneratedCave(777));
        PlayerLoop.Reset();
        Assert.NotEqual(first, GeneratedCave(4242));
    }

    // Enters a cave from this seed and answers what it was built from: its chunks and the networked objects it was populated with, by name and place.
    private List<string> GeneratedCave(int seed)
    {
        // Called three times in one test, so the statics are cleared here as well as in the
        // constructor.
        ResetStatics();
        CaveBehavior entrance = CaveEntrance(seed);
        entrance.SendMessage("OnTriggerEnter2D", GameControllerBehavior.submarine.GetComponent<Collider2D>());
        // The test relies on 40 frames being enough for the cave to be loaded, generated and
        // populated at this size.
        PlayerLoop.Step(40);
        // Only objects above y = 50 count: the cave scene holder is at (0, 100) with bounds from y
        // 160 down to 51, while the entrance at y -20 and the player at the origin stay out.
        // Objects without a valid network id are left out. Sorting the "name position" strings
        // makes the list independent of spawn order.
        return UnityEngine.Object.FindObjectsOfType<NetworkIdentity>().Where(n => n.transform.position.y > 50f && n.netId != NetworkInstanceId.Invalid)
            .Select(n => n.name + " " + n.transform.position).OrderBy(n => n).ToList();
    }

    // The sea around a cave entrance: the submarine with its hatch, the cave scene's holder above, the director, shields and power
    // switch, and the cave prefab the entrance loads (registered as its resource).
    private CaveBehavior CaveEntrance(int seed)
    {
        StartHost();
        // These references are made on inactive objects, so the game controller can hold them
        // without their Awake or Update running.
        GameControllerBehavior.subStats = Inactive<SubStats>("SubStats");
        GameControllerBehavior.AIDM = Inactive<AIDMBehavior>("AIDM");
        // Water type 1 is the same value the entrance gets as NetworkwaterType below.
        GameControllerBehavior.AIDM.currentWaterType = 1;
        // The director's enemy and hazard lists start empty rather than null.
        GameControllerBehavior.AIDM.spawnedEnemies = new List<GameObject>();
        GameControllerBehavior.AIDM.spawnedHazards = new List<GameObject>();
        GameControllerBehavior.shieldBehavior = Inactive<ShieldBehavior>("Shields");
        GameControllerBehavior.mainPowerConsoleSwitch = Inactive<MainPowerConsoleSwitchBehavior>("MainPowerSwitch");
        GameControllerBehavior.submarine = Inactive<MoveSubmarine>("Submarine").gameObject;
        // The BoxCollider2D is the collider the tests send into the entrance's trigger.
        GameControllerBehavior.submarine.AddComponent<BoxCollider2D>();
        GameControllerBehavior.interiorCameraFollower = Inactive<FollowPlayer>("obj_CameraFollower");
        PickupManagerBehavior pickups = Scene.Add<PickupManagerBehavior>("PickupManager");
        // The backpack prefab is also listed among the handheld pickups.
        pickups.backpackPrefab = Pickup("Backpack");
        pickups.allHandheldItemPickups.Add(pickups.backpackPrefab);
        // An empty object that is present only under this name.
        new GameObject("obj_ExteriorLevelGenerator");

        SubmarineHatchBehavior hatch = Scene.Add<SubmarineHatchBehavior>("Hatch");
        hatch.hatchSound = hatch.gameObject.AddComponent<AudioSource>();
        // The hatch spawn point is at (0, -1) in the world, where the cave test expects the player
        // after coming back up.
        hatch.hatchSpawnPoint = At(Child(hatch.gameObject, "HatchSpawn"), 0f, -1f);
        InteractionArea(hatch, hatch.gameObject);
        // The cave scene holder is at (0, 100), with corners (-100, 160) and (100, 51), well above
        // the sea objects.
        CaveSceneBehavior caveScene = At(new GameObject("CaveScene"), 0f, 100f).AddComponent<CaveSceneBehavior>();
        caveScene.ULPoint = At(Child(caveScene.gameObject, "UL"), -100f, 160f);
        caveScene.BRPoint = At(Child(caveScene.gameObject, "BR"), 100f, 51f);
        // Registered under the name the entrance loads, so its clone is named
        // "CaveScenePrefab(Clone)". Each call builds and registers a fresh prefab.
        Resources.Register("CaveScenePrefab", CavePrefab());

        // The entrance is at (20, -20), with its hold point one unit below it and its leave point
        // six units to its right.
        GameObject go = At(new GameObject("CaveEntrance", typeof(NetworkIdentity), typeof(SpriteRenderer)), 20f, -20f);
        CaveBehavior entrance = go.AddComponent<CaveBehavior>();
        entrance.caveType = CaveBehavior.CaveType.CAVE;
        entrance.NetworkwaterType = 1;
        entrance.holdCavePosition = At(Child(go, "Hold"), 20f, -21f);
        entrance.leaveCavePosition = At(Child(go, "Leave"), 26f, -20f);
        entrance.entranceLight = Child(go, "Light");
        entrance.cavedInSprite = Scene.Sprite("cavedIn");
        NetworkServer.Spawn(go);
        PlayerLoop.Step();
        // The seed is written after the spawn's first frame, and it is the value in place when the
        // submarine's collider later enters.
        entrance.randomSeed = seed;
        return entrance;
    }

    // A cave prefab: its generation advisor with four chunk spawners (three chunk prefabs each) and a second floor's four, the
    // populator with one prefab of each enemy, decoration and treasure, and the spot where players arrive through the hatch.
    private GameObject CavePrefab()
    {
        GameObject root = PlayerLoop.CreatePrefab("CaveScenePrefab");
        CaveGenerationAdvisorBehavior advisor = PrefabChild(root, "CaveGenerationAdvisor", typeof(CaveGenerationAdvisorBehavior)).GetComponent<CaveGenerationAdvisorBehavior>();
        // With chunkNumber 4 and a second floor, eight chunks are expected, one for each spawner
        // built below.
        advisor.chunkNumber = 4;
        advisor.secondFloor = true;
        // Only fourCave receives spawners; fiveCave and sixCave stay empty.
        advisor.fourCave = PrefabChild(root, "FourCave");
        advisor.fiveCave = PrefabChild(root, "FiveCave");
        advisor.sixCave = PrefabChild(root, "SixCave");
        PrefabChild(root, "BackgroundPlane", typeof(MeshRenderer));
        GameObject layer2 = PrefabChild(root, "SpawnLayer2");
        GameObject[] chunks = { Chunk("ChunkA"), Chunk("ChunkB"), Chunk("ChunkC") };
        // i runs from 1 to 4 on each floor and y is floor * -20 + 20, so spawners are 20 units
        // apart. ChunkSpawn23 sits at local (60, -20), and every first-floor spawner sits at y 0.
        for (int i = 1; i <= 4; i++)
        {
            foreach (GameObject parent in new[] { advisor.fourCave, layer2 })
            {
                int floor = parent == layer2 ? 2 : 1;
                CaveChunkSpawner spawner = PrefabChild(parent, "ChunkSpawn" + floor + i, typeof(CaveChunkSpawner)).GetComponent<CaveChunkSpawner>();
                // The tag names the floor: CaveChunkSpawnLayer1 or CaveChunkSpawnLayer2.
                spawner.tag = "CaveChunkSpawnLayer" + floor;
                spawner.transform.localPosition = new Vector3(i * 20f, floor * -20f + 20f, 0f);
                // All eight spawners share the same three regular chunk prefabs, while their C and
                // O chunk arrays are empty.
                spawner.myChunks = chunks;
                spawner.myCChunks = spawner.myOChunks = new GameObject[0];
                // Chunk is called inside the loop, so each spawner gets its own ChunkDown and
                // ChunkUp prefab; the clones are named ChunkDown(Clone) and ChunkUp(Clone).
                spawner.myDownChunks = new[] { Chunk("ChunkDown") };
                spawner.myUpChunks = new[] { Chunk("ChunkUp") };
            }
        }

        CavePopulatorBehavior populator = PrefabChild(root, "CavePopulator", typeof(CavePopulatorBehavior)).GetComponent<CavePopulatorBehavior>();
        // Each list holds one prefab, named so the generation test can recognise enemies,
        // decorations and treasure by the start of the name.
        populator.maxEnemyCount = 3;
        populator.atlanticEnemies = new[] { Networked("Enemy") };
        populator.atlanticDeco = new[] { Networked("Deco") };
        populator.batteryPrefabs = new[] { Networked("Battery") };
        populator.potionBarrelPrefabs = new[] { Networked("Potion") };
        populator.barrelPrefabs = new[] { Networked("Barrel") };
        populator.fuelBarrelPrefabs = new[] { Networked("Fuel") };
        populator.rubblePrefabs = new[] { Networked("Rubble") };
        populator.goldPrefabs = new[] { Networked("Gold") };
        populator.treasureChestPrefabs = new[] { Networked("Chest") };

        CavePlayerSpawnPoint arrival = PrefabChild(root, "CavePlayerSpawnPoint", typeof(CavePlayerSpawnPoint)).GetComponent<CavePlayerSpawnPoint>();
        // The arrival point sits ten units above the prefab root. Its interaction area is built
        // from prefab parts, since it belongs to the cave prefab.
        arrival.transform.localPosition = new Vector3(0f, 10f, 0f);
        InteractionArea(arrival, arrival.gameObject);
        return root;
    }

    private static GameObject Chunk(string name)
    {
        // Every chunk prefab gets its own networked overlay prefab with one overlay sprite, and
        // six spawn points 2 units apart, from local (0, 1) through (10, 1).
        CaveChunkBehavior chunk = PlayerLoop.CreatePrefab(name, typeof(NetworkIdentity), typeof(CaveChunkBehavior)).GetComponent<CaveChunkBehavior>();
        chunk.overlayPrefab = Networked("Overlay", typeof(SpriteRenderer), typeof(ChunkOverlayBehavior));
        chunk.overlayPrefab.GetComponent<ChunkOverlayBehavior>().atlanticOverlays = new[] { Scene.Sprite("overlay") };
        for (int k = 0; k < 6; k++)
        {
            PrefabChild(chunk.gameObject, "ExpeditionObjectSpawn" + k).transform.localPosition = new Vector3(k * 2f, 1f, 0f);
        }
        return chunk.gameObject;
    }

    private static GameObject Networked(string name, params Type[] more)
    {
        // NetworkIdentity always comes first, followed by any extra types: Networked("Overlay",
        // SpriteRenderer, ChunkOverlayBehavior) yields those three in that order.
        return PlayerLoop.CreatePrefab(name, more.Prepend(typeof(NetworkIdentity)).ToArray());
    }

    // The interaction area (upper left, lower right corners a unit around) and highlight of the hatch or the cave's arrival spot,
    // checking the player layer as the inspector sets it.
    private static void InteractionArea(MonoBehaviour behaviour, GameObject go)
    {
        // The arrival spot belongs to the cave prefab, so its parts are made as prefab parts; the
        // hatch is a scene object and gets plain children.
        bool prefab = behaviour is CavePlayerSpawnPoint;
        Func<string, GameObject> make = n => prefab ? PrefabChild(go, n) : Child(go, n);
        GameObject ul = make("UL"), br = make("BR"), highlight = make("Highlight");
        ul.transform.localPosition = new Vector3(-1f, 1f, 0f);
        br.transform.localPosition = new Vector3(1f, -1f, 0f);
        // The fields are set by reflection because the hatch and the arrival spot are different
        // types. GetField answers null for a missing field, so if either type lacks one of these,
        // SetValue throws.
        Type type = behaviour.GetType();
        type.GetField("ULPoint").SetValue(behaviour, ul);
        type.GetField("BRPoint").SetValue(behaviour, br);
        type.GetField("interactionHighlight").SetValue(behaviour, highlight);
        // checkCollisionsWith is non-public, hence NonPublic | Instance. The mask holds only the
        // Player layer's bit, the layer StartHost gives the player prefab.
        type.GetField("checkCollisionsWith", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(behaviour, (LayerMask)(1 << LayerMask.NameToLayer("Player")));
    }

    private static T Inactive<T>(string name) where T : Component
    {
        GameObject go = new GameObject(name);
        // Deactivating before AddComponent keeps the component's Awake from running when it is
        // added.
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    private static GameObject At(GameObject go, float x, float y)
    {
        go.transform.position = new Vector3(x, y, 0f);
        return go;
    }

    private static void Tap(KeyCode key)
    {
        // The key is down for exactly one frame, whereas the shop tests leave it held.
        Input.Press(key);
        PlayerLoop.Step();
        Input.Release(key);
    }

    // A civilization's shop case with the local player standing in front of it, holding this much gold; every pickup list has one item.
    private ShopCaseBehavior ShopWithPlayerInFront(int gold)
    {
        // The player stands at the origin, and the new shop object is created at the origin too,
        // inside the corners (-2, 2) and (2, -2) set below.
        StartHost();
        GoldControllerBehavior.gold = gold;
        GameControllerBehavior.AIDM = Inactive<AIDMBehavior>("AIDM");
        GameControllerBehavior.AIDM.currentWaterType = 1;
        PickupManagerBehavior pickups = Scene.Add<PickupManagerBehavior>("PickupManager");
        foreach (List<GameObject> list in new[] { pickups.allSubUpgrades, pickups.allTorpUpgrades, pickups.allExteriorWeaponSwaps, pickups.allConsumableSupplies, pickups.allHandheldItemPickups, pickups.allPotions, pickups.allMercenaries })
        {
            // The list's hash code gives each list's pickup prefab a different name.
            list.Add(Pickup("Pickup" + list.GetHashCode()));
        }
        pickups.backpackPrefab = Pickup("Backpack");
        // The backpack joins the handheld list next to that list's own pickup.
        pickups.allHandheldItemPickups.Add(pickups.backpackPrefab);

        GameObject go = new GameObject("ShopCase", typeof(NetworkIdentity), typeof(SpriteRenderer));
        ShopCaseBehavior shop = go.AddComponent<ShopCaseBehavior>();
        shop.mySpriteRenderer = go.GetComponent<SpriteRenderer>();
        shop.spawnPointRenderer = Child(go, "SpawnPoint", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        shop.priceText = Child(go, "Price", typeof(Text)).GetComponent<Text>();
        shop.itemNameText = Child(go, "ItemName", typeof(Text)).GetComponent<Text>();
        shop.itemNameObj = shop.itemNameText.gameObject;
        shop.highlight = Child(go, "Highlight");
        shop.purchaseSound = go.AddComponent<AudioSource>();
        shop.botImageObject = PlayerLoop.CreatePrefab("BotImage");
        shop.ULPoint = At(Child(go, "UL"), -2f, 2f);
        shop.BRPoint = At(Child(go, "BR"), 2f, -2f);
        // A 0.1 payment interval lets repeated payments happen within the 100 frames the shop
        // tests step.
        shop.timeBetweenPayments = 0.1f;
        shop.itemsIndependentOfCiv = new ShopCaseBehavior.CivilizationShopItem[0];
        // A single shop for the Atlantic layer with no items of its own, and no items independent
        // of the civilization.
        shop.shops = new[] { new ShopCaseBehavior.CivilizationShop { layer = GlobalStats.WaterType.Atlantic, items = new ShopCaseBehavior.CivilizationShopItem[0], shopSprite = Scene.Sprite("shop") } };
        NetworkServer.Spawn(go);
        PlayerLoop.Step(3);
        return shop;
    }

    private static GameObject Pickup(string name)
    {
        // Each pickup prefab carries a sprite named after it and a highlight part.
        GameObject pickup = PlayerLoop.CreatePrefab(name, typeof(NetworkIdentity), typeof(SpriteRenderer), typeof(PickupParent));
        pickup.GetComponent<SpriteRenderer>().sprite = Scene.Sprite(name);
        pickup.GetComponent<PickupParent>().interactionHighlight = PrefabChild(pickup, "Highlight");
        return pickup;
    }

    private static List<PickupParent> PickupsAt(Vector3 position)
    {
        // Positions match within 0.01 units, which allows for float error at the spawn point.
        return UnityEngine.Object.FindObjectsOfType<PickupParent>().Where(p => (p.transform.position - position).magnitude < 0.01f).ToList();
    }

    // The host with its local player standing at the origin.
    private void StartHost()
    {
        GameObject prefab = PlayerLoop.CreatePrefab("Player", typeof(NetworkIdentity), typeof(PlayerNetworking), typeof(MoveCharacter), typeof(HandleWeapons), typeof(HealthController), typeof(HandleCaves), typeof(CrewMember), typeof(BoxCollider2D), typeof(Rigidbody2D));
        // The Player tag and layer; the layer is the one the interaction areas' mask is built
        // from.
        prefab.tag = "Player";
        prefab.layer = LayerMask.NameToLayer("Player");
        // The arm sits at Renderers/obj_UpperBody/obj_ArmRight, with a weapon point beneath it.
        GameObject arm = PrefabChild(PrefabChild(PrefabChild(prefab, "Renderers"), "obj_UpperBody"), "obj_ArmRight", typeof(PointArm));
        PrefabChild(arm, "obj_WeaponPoint");
        // MoveCharacter and PointArm are disabled on the prefab, so they run no Update of their
        // own.
        prefab.GetComponent<MoveCharacter>().enabled = false;
        prefab.GetComponent<MoveCharacter>().myHealthController = prefab.GetComponent<HealthController>();
        prefab.GetComponent<MoveCharacter>().myWeaponScript = prefab.GetComponent<HandleWeapons>();
        arm.GetComponent<PointArm>().enabled = false;
        prefab.GetComponent<HandleWeapons>().canDisarm = true;
        prefab.GetComponent<HandleWeapons>().backpack = PrefabChild(prefab, "Backpack");
        prefab.GetComponent<HealthController>().mySwipeGraphic = PrefabChild(prefab, "SwipeGraphic");
        prefab.GetComponent<PlayerNetworking>().GameSessionOptionsPrefab = PlayerLoop.CreatePrefab("Options", typeof(NetworkIdentity));
        prefab.GetComponent<PlayerNetworking>().LoaderPrefab = PlayerLoop.CreatePrefab("Loader", typeof(NetworkIdentity));

        Steamworks.SteamAPI.Init();
        NetworkManagerBehavior manager = new GameObject("NetworkManager", typeof(NetworkDiscovery), typeof(NetworkManagerBehavior)).GetComponent<NetworkManagerBehavior>();
        manager.AllEventsNull();
        manager.EnableAll();
        manager.playerPrefab = prefab;
        // Two frames after the host starts, its local player must exist; the field then holds it
        // for the rest of the test.
        manager.StartHost();
        PlayerLoop.Step(2);
        player = NetworkManagerBehavior.myLocalPlayer;
        Assert.NotNull(player);
        // Weapon handling is switched off only on the spawned player, once it exists.
        player.GetComponent<HandleWeapons>().enabled = false;
    }

    private static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject child = new GameObject(name, components);
        // Passing false keeps the child's local transform, so it starts at the parent's position;
        // At can then move it in world space.
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    private static GameObject PrefabChild(GameObject prefab, string name, params Type[] components)
    {
        // The part is made with PlayerLoop.CreatePrefab, as needed for anything nested under a
        // prefab.
        GameObject child = PlayerLoop.CreatePrefab(name, components);
        child.transform.SetParent(prefab.transform, false);
        return child;
    }
}
