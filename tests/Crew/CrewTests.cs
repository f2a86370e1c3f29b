/*
 * Tests the crew bots and interior enemies on a host started in process. Each test builds the
 * pieces a behaviour finds (the A* component with its corner markers and floor, power consoles,
 * the player and bot prefabs) and steps frames. Bots are given orders the way their brain does it:
 * by writing blackboard state and publishing messages on the NPC_ModuleController. Walk then steps
 * frames and moves the bot by the x velocity its pathfinding sets. Path searches answer on a pool
 * thread through a callback, so Search and Walk wait for the answer. All ground pieces share
 * GroundLayer, which is also the mask given to the grid and the bots.
 */
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using UnityStandIn;
using Xunit;

// The crew bots (their grid search, walking, reviving, moving power) and the interior enemies, on the in-process host.
public class CrewTests : GameTest
{
    /// <summary>
    /// Every floor and block is put on this layer, and the grid and each bot's pathfinding use the
    /// mask 1 &lt;&lt; 8 = 256 for ground and walls.
    /// </summary>
    private const int GroundLayer = 8;

    /// <summary>
    /// xUnit makes a new instance per test, so this clears the statics the crew code shares: crew
    /// lists, dead counts, the console list and controller references.
    /// </summary>
    public CrewTests()
    {
        NetworkManagerBehavior.myLocalPlayer = null;
        NetworkManagerBehavior.myPlayerNetworking = null;
        NetworkManagerBehavior.crewMembers.Clear();
        NetworkManagerBehavior.allPlayersInGame.Clear();
        NetworkManagerBehavior.deadBodies.Clear();
        NetworkManagerBehavior.numPlayersDead = 0;
        GameControllerBehavior.Astar = null;
        // A fresh console list keeps consoles registered in an earlier test out of this one.
        GameControllerBehavior.AllConsoles = new System.Collections.ArrayList();
        GameControllerBehavior.subStats = null;
        GameControllerBehavior.xpHandler = null;
        GameSessionOptions.awakenedModeStatic = false;
        AIDMBehavior.inCave = false;
        AIDMBehavior.inCiv = false;
    }

    [Fact]
    public void TheGridSearchLeadsOverABlockedSquareToTheGoal()
    {
        // The floor spans x -1 to 7 with its top at y 0, and the interior's corners are (-1, 3)
        // and (7, -1).
        AStar astar = Interior();
        // The crate covers x 2.9 to 3.1 and y 0 to 0.5, on the floor between the start and the
        // goal.
        Block("Crate", new Vector2(3f, 0.25f), new Vector2(0.2f, 0.5f));
        // The wall (x 5.4 to 5.6, y 0 to 2) and the roof (x 5.5 to 7, y 2 to 2.2) close in the
        // floor from the wall to the interior's right edge at x 7.
        Block("CageWall", new Vector2(5.5f, 1f), new Vector2(0.2f, 2f));
        Block("CageRoof", new Vector2(6.25f, 2.1f), new Vector2(1.5f, 0.2f));
        // The frame runs only once all the blocks exist.
        PlayerLoop.Step();

        AStar.Action[,] policy = Search(astar, new Vector2(1f, 0.5f), new Vector2(5f, 0.5f));
        AStar.AStarGrid grid = astar.subGrid;
        Assert.Equal(AStar.AStarGrid.BlockType.Block, grid.GetSquare(3f, 0.25f).GetBlockType());
        // The start's height above the floor top: 0.5 - 0 = 0.5.
        Assert.Equal(0.5f, grid.GetSquare(1f, 0.5f).distToFloor);
        Assert.NotEqual(AStar.Action.None, AStar.GetActionAtPoint(new Vector2(1f, 0.5f), grid, policy));
        bool overTheCrate = false;
        // Every square the policy acts on must be open, and at least one must lie at x 3 above y
        // 0.5, that is, over the crate.
        foreach (AStar.AStarGrid.GridSquare square in grid.grid)
        {
            if (policy[square.xIndex, square.yIndex] != AStar.Action.None)
            {
                Assert.NotEqual(AStar.AStarGrid.BlockType.Block, square.GetBlockType());
                overTheCrate |= square.position.x == 3f && square.position.y > 0.5f;
            }
        }
        Assert.True(overTheCrate);

        // A goal walled in has no way to it, and a goal outside the interior has no grid square.
        AStar.Action[,] caged = Search(astar, new Vector2(1f, 0.5f), new Vector2(6.25f, 0.5f));
        Assert.Equal(AStar.Action.None, AStar.GetActionAtPoint(new Vector2(1f, 0.5f), grid, caged));
        // A goal at x 20 is beyond the right corner at x 7, so the search answers null, and asking
        // for an action at that point gives None.
        Assert.Null(Search(astar, new Vector2(1f, 0.5f), new Vector2(20f, 0.5f)));
        Assert.Equal(AStar.Action.None, AStar.GetActionAtPoint(new Vector2(20f, 0.5f), grid, policy));
    }

    [Fact]
    public void ABotAddedToTheCrewWalksAlongItsPathToAPointAndStopsThere()
    {
        Interior();
        PlayerNetworking host = StartHost();
        // The bot starts at (1, 0.5), on the floor top.
        GameObject bot = AddBot(host, new Vector3(1f, 0.5f, 0f));
        Assert.Contains(bot, NetworkManagerBehavior.crewMembers);

        NPC_ModuleController controller = bot.GetComponent<NPC_ModuleController>();
        Rigidbody2D body = bot.GetComponent<Rigidbody2D>();
        // The target is three units to the right on the same level.
        controller.Publish(new NPC_ModuleController.MoveMessage(new Vector2(4f, 0.5f), true));
        // The bot first has to start moving right, and later report reachedDestination on its
        // blackboard.
        Walk(bot, () => body.velocity.x > 0f);
        Walk(bot, () => controller.blackboard.GetValue("reachedDestination", out bool reached) && reached);
        // It stops between 4 and 4.25, at or just past the target.
        Assert.InRange(bot.transform.position.x, 4f, 4.25f);
        // Two frames after arriving, its horizontal speed must be zero.
        PlayerLoop.Step(2);
        Assert.Equal(0f, body.velocity.x);

        // Sent back, it turns around; told to stop, it stands where it is.
        controller.Publish(new NPC_ModuleController.MoveMessage(new Vector2(0f, 0.5f)));
        Walk(bot, () => body.velocity.x < 0f);
        controller.Publish(new NPC_ModuleController.MoveMessage(true));
        PlayerLoop.Step(2);
        Assert.Equal(0f, body.velocity.x);
    }

    [Fact]
    public void ABotWalksToADeadCrewmatesSkeletonAndRevivesThem()
    {
        Interior();
        PlayerNetworking host = StartHost();
        // The crewmate is a second player made from the same prefab and spawned at (4, 0.5).
        GameObject crewmate = UnityEngine.Object.Instantiate(NetworkManager.singleton.playerPrefab, new Vector3(4f, 0.5f, 0f), Quaternion.identity);
        NetworkServer.Spawn(crewmate);
        PlayerLoop.Step();
        // The skeleton is made at the crewmate's position; 51 frames pass before it is looked up
        // and the crewmate is checked as dead.
        host.CallCmdCreateSkeleton(crewmate, crewmate.transform.position);
        PlayerLoop.Step(51);
        SkeletonBehavior skeleton = UnityEngine.Object.FindObjectOfType<SkeletonBehavior>();
        HealthController health = crewmate.GetComponent<HealthController>();
        Assert.True(health.dead);

        GameObject bot = AddBot(host, new Vector3(1f, 0.5f, 0f), typeof(NPC_Module_Revival));
        NPC_Module_Revival revival = bot.GetComponent<NPC_Module_Revival>();
        // No revive messages and a half-second revive time.
        revival.botReviveMessages = new string[0];
        revival.reviveTime = 0.5f;
        NPC_ModuleController controller = bot.GetComponent<NPC_ModuleController>();
        // The state and the revive message are what the bot's brain would set. With the skeleton
        // as target, the bot walks until the revive has started.
        controller.blackboard.SetValue("currentState", "Reviving dead player");
        controller.Publish(new NPC_ModuleController.ReviveMessage(skeleton.gameObject));
        Walk(bot, () => skeleton.beingRevived);
        Assert.Equal(bot, skeleton.revivingPlayer);
        // It stops within a unit to the left of the skeleton at x 4.
        Assert.InRange(bot.transform.position.x, 3f, 4f);

        // Up to 40 frames are allowed for the revive to finish.
        Walk(bot, () => !health.dead, 40);
        PlayerLoop.Step();
        // == null becomes true once Unity destroys the skeleton, even though the reference itself
        // is not null.
        Assert.True(skeleton == null);
        Assert.Equal(health.maxHealth, health.playerHealth);
        // The crewmate comes back at (4, 1), half a unit above where its skeleton was made, at
        // full health, and the dead count returns to 0.
        Assert.Equal(new Vector3(4f, 1f, 0f), crewmate.transform.position);
        Assert.Equal(0, NetworkManagerBehavior.numPlayersDead);
    }

    [Fact]
    public void ABotToldToPowerTheShieldsWalksToTheirConsoleAndMovesAUnitFromThePool()
    {
        Interior();
        PlayerNetworking host = StartHost();
        PowerConsoles();
        GameObject bot = AddBot(host, new Vector3(1f, 0.5f, 0f), typeof(NPC_Module_PowerManagement));
        // 65 frames let the consoles' delayed registration happen before the power module is
        // checked for its references.
        PlayerLoop.Step(65);
        Assert.True(bot.GetComponent<NPC_Module_PowerManagement>().grabbedAllReferences);

        Order(bot, NPC_Module_PowerManagement.PowerCommands.MoreShields);
        // The bot walks to the shields console at x 3 until the shields hold one unit.
        Walk(bot, () => GameControllerBehavior.subStats.subShieldsPower == 1);
        // Its stop at 3 to 3.25 lies inside that console's interaction area, which spans x 2.5 to
        // 3.5.
        Assert.InRange(bot.transform.position.x, 3f, 3.25f);
        // The pool ends at 3 as the shields reach 1.
        Assert.Equal(3, GameControllerBehavior.subStats.subPower);
        PlayerLoop.Step(2);
        // The finished command is cleared within two frames.
        Assert.Equal(NPC_Module_PowerManagement.PowerCommands.NoCommand, bot.GetComponent<NPC_Module_PowerManagement>().currentPowerCommand);
    }

    [Fact]
    public void ABotLeavesThePowerAloneWhenTheGoalCannotBeMetOrAPlayerIsAtAPowerConsole()
    {
        Interior();
        PlayerNetworking host = StartHost();
        ShieldsPowerConsoleBehavior shields = PowerConsoles();
        GameObject bot = AddBot(host, new Vector3(1f, 0.5f, 0f), typeof(NPC_Module_PowerManagement));
        int moves = 0;
        // Counts every move message published on the bot's controller, so any attempt to set off
        // shows up as a nonzero count.
        bot.GetComponent<NPC_ModuleController>().Subscribe((MoveSubscription)(message => moves++));
        PlayerLoop.Step(65);
        SubStats stats = GameControllerBehavior.subStats;
        // Shields at 3 and a single unit in the pool when the first order is given.
        stats.NetworksubShieldsPower = 3;
        stats.NetworksubPower = 1;

        Order(bot, NPC_Module_PowerManagement.PowerCommands.MoreShields);
        PlayerLoop.Step(5);
        Assert.Equal(0, moves);
        // Then shields at 0 and 4 units in the pool, but the host holds the shields console, so
        // the bot must still stay put.
        stats.NetworksubShieldsPower = 0;
        stats.NetworksubPower = 4;
        host.CallCmdRequestConsoleAccess(shields.gameObject, host.gameObject, true);
        PlayerLoop.Step();
        Assert.Same(host.gameObject, shields.playerUsing);
        Order(bot, NPC_Module_PowerManagement.PowerCommands.MoreShields);
        PlayerLoop.Step(5);

        Assert.Equal(0, moves);
        // Neither power value changed, and the command was dropped.
        Assert.Equal(new[] { 0, 4 }, new[] { stats.subShieldsPower, stats.subPower });
        Assert.Equal(NPC_Module_PowerManagement.PowerCommands.NoCommand, bot.GetComponent<NPC_Module_PowerManagement>().currentPowerCommand);
    }

    // What the bot's brain does when it picks the power task: its state on the blackboard and the command to its power module.
    private static void Order(GameObject bot, NPC_Module_PowerManagement.PowerCommands command)
    {
        NPC_ModuleController controller = bot.GetComponent<NPC_ModuleController>();
        controller.blackboard.SetValue("currentState", "Managing power");
        controller.Publish(new NPC_ModuleController.PowerMessage(command));
    }

    [Fact]
    public void AnInteriorEnemyWalksToTheNearestCrewMemberBitesItAndDiesToTheCrewsBlows()
    {
        PlayerNetworking host = StartHost();
        Particles();
        // From the spawner at x 0, the far bot at x -4 is 4 units away and the near bot at 1.5
        // only 1.5, so the walker must pick the near one.
        GameObject farBot = AddBot(host, new Vector3(-4f, 0.5f, 0f), typeof(NPC_Module_Health));
        // Only the near bot gets a BoxCollider2D, the collider sent into the walker's triggers
        // below.
        GameObject bot = AddBot(host, new Vector3(1.5f, 0.5f, 0f), typeof(NPC_Module_Health), typeof(BoxCollider2D));
        InteriorEnemySpawnerBehavior spawner = Scene.Add<InteriorEnemySpawnerBehavior>("EnemySpawner");
        spawner.creatureToSpawn = Enemy();
        spawner.spawnLocationObject = spawner.gameObject;
        spawner.transform.position = new Vector3(0f, 0.5f, 0f);
        PlayerLoop.Step();
        spawner.Spawn();
        InteriorEnemyWalkerBehavior walker = UnityEngine.Object.FindObjectOfType<InteriorEnemyWalkerBehavior>();
        // 12 frames let the walker choose a target; Enemy sets it to refresh its target every 0.2
        // s.
        PlayerLoop.Step(12);
        Assert.Same(bot, walker.myTarget);
        // Steps at most 40 frames until the walker reaches x 1.3, and it must not pass the bot at
        // 1.5.
        for (int i = 0; i < 40 && walker.transform.position.x < 1.3f; i++)
        {
            PlayerLoop.Step();
        }
        Assert.InRange(walker.transform.position.x, 1.3f, 1.5f);

        Collider2D botBody = bot.GetComponent<Collider2D>();
        // Both the walker's body and its bite child are told the bot entered their triggers.
        walker.SendMessage("OnTriggerEnter2D", botBody);
        walker.GetComponentInChildren<InteriorEnemyAttackBehavior>().SendMessage("OnTriggerEnter2D", botBody);
        // The bite's damage of 2 leaves the bot's health at 8, and the walker's speed drops to 0.
        Assert.Equal(8, bot.GetComponent<NPC_Module_Health>().health);
        Assert.Equal(0f, walker.speed);

        // The crew's blows: one source hurts it at most once in half a second.
        InteriorEnemyDamageController body = walker.GetComponent<InteriorEnemyDamageController>();
        // Two blows from the same bot in one frame count once: health goes 3 - 2 = 1, not -1.
        body.ApplyDamage(2, true, bot.transform.position, bot);
        body.ApplyDamage(2, true, bot.transform.position, bot);
        PlayerLoop.Step();
        Assert.Equal(1, body.health);
        // A blow from another source still lands and takes the health below zero; 7 frames later
        // the walker is destroyed.
        body.ApplyDamage(2, true, farBot.transform.position, farBot);
        PlayerLoop.Step(7);
        Assert.True(walker == null);
    }

    // A walking interior creature with its biting part, as its prefab holds them.
    private static GameObject Enemy()
    {
        GameObject enemy = PlayerLoop.CreatePrefab("Crawler", typeof(NetworkIdentity), typeof(Rigidbody2D), typeof(SpriteRenderer), typeof(InteriorEnemyWalkerBehavior), typeof(InteriorEnemyDamageController));
        enemy.tag = "InteriorEnemy";
        InteriorEnemyWalkerBehavior walker = enemy.GetComponent<InteriorEnemyWalkerBehavior>();
        // Aggroed from the start, with a 10-unit sight that covers both bots.
        walker.aggroed = true;
        walker.walkSpeed = 3f;
        walker.sightDistance = 10f;
        walker.stallTime = 1f;
        walker.targetUpdateTime = 0.2f;
        InteriorEnemyDamageController body = enemy.GetComponent<InteriorEnemyDamageController>();
        // With three health, one 2-damage blow leaves 1 and a second blow from another source
        // kills it.
        body.health = 3;
        body.myWalkerBehavior = walker;
        InteriorEnemyAttackBehavior bite = Child(enemy, "Bite", typeof(BoxCollider2D), typeof(InteriorEnemyAttackBehavior)).GetComponent<InteriorEnemyAttackBehavior>();
        bite.walkerBehavior = walker;
        bite.myDamageController = body;
        bite.damage = 2;
        bite.rb = enemy.GetComponent<Rigidbody2D>();
        return enemy;
    }

    // The particle prefabs that the game's scene start loads from Resources (a hit creature bleeds).
    private static void Particles()
    {
        foreach (string name in new[] { "obj_SparkBody", "obj_SparkTail", "obj_BlastRock", "obj_WaterDrop", "obj_GoreBody", "obj_GoreTail", "obj_Bubble", "obj_BubbleInterior", "obj_VentSmoke", "obj_VentEmber" })
        {
            // Each effect prefab is registered under the name it is loaded by.
            Resources.Register(name, PlayerLoop.CreatePrefab(name));
        }
        Resources.Register("obj_GoreTailInterior", PlayerLoop.CreatePrefab("obj_GoreTailInterior", typeof(SpriteRenderer), typeof(GoreTailInteriorBehavior)));
        Resources.Register("obj_GoreProducer", PlayerLoop.CreatePrefab("obj_GoreProducer", typeof(SpriteRenderer), typeof(GoreProducerBehavior)));
        // The factory is initialised only after every prefab is registered.
        ParticleFactory.Initialize();
    }

    // The submarine's power consoles, its main power switch, the navigation console and a cannon with its two consoles, on the interior's floor;
    // they register with the game controller a second after they wake.
    private static ShieldsPowerConsoleBehavior PowerConsoles()
    {
        SubStats stats = new GameObject("SubStats", typeof(AudioSource)).AddComponent<SubStats>();
        // Both alarms use the one AudioSource.
        stats.subAlarmInterior = stats.subAlarmExterior = stats.GetComponent<AudioSource>();
        NetworkServer.Spawn(stats.gameObject);
        // Consoles along the floor: navigation at x -0.5, weapons power 0, weapons 0.5, shields 3,
        // light 5, engine 6 and main switch 6.5.
        AddConsole<NavigationConsoleBehavior>(-0.5f);
        AddConsole<LightConsoleBehavior>(5f);
        AddConsole<EnginePowerConsoleBehavior>(6f);
        AddConsole<MainPowerConsoleSwitchBehavior>(6.5f);
        GameObject cannonBody = new GameObject("Cannon", typeof(NetworkIdentity), typeof(Animator));
        Child(cannonBody, "Shot", typeof(LineRenderer), typeof(ShotBehavior));
        CannonBehaviour cannon = cannonBody.AddComponent<CannonBehaviour>();
        cannon.powerConsole = AddConsole<WeaponsPowerConsoleBehavior>(0f);
        cannon.myConsole = AddConsole<WeaponsConsoleBehavior>(0.5f);
        // The cannon is disabled, so its Update does not run; its two consoles still hang off it.
        cannon.enabled = false;
        return AddConsole<ShieldsPowerConsoleBehavior>(3f);
    }

    private static T AddConsole<T>(float x) where T : Console
    {
        T console = new GameObject(typeof(T).Name, typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource)).AddComponent<T>();
        // Every console stands at y 0.5 with interaction corners at local (-0.5, 1) and (0.5,
        // -0.5); for the shields at x 3, that is world (2.5, 1.5) to (3.5, 0).
        console.transform.position = new Vector3(x, 0.5f, 0f);
        console.ULPoint = Point(console.gameObject, "UL", -0.5f, 1f);
        console.BRPoint = Point(console.gameObject, "BR", 0.5f, -0.5f);
        console.interactionHighlight = Child(console.gameObject, "Highlight");
        if (console is PowerConsole power)
        {
            // A power console's single battery slot is its own transform.
            power.batterySlots = new[] { console.transform };
        }
        (console as EnginePowerConsoleBehavior)?.regularSprites = new Sprite[4];
        (console as ShieldsPowerConsoleBehavior)?.regularSprites = new Sprite[4];
        (console as WeaponsPowerConsoleBehavior)?.regularSprites = new Sprite[4];
        if (console is MainPowerConsoleSwitchBehavior powerSwitch)
        {
            // The main switch uses its one AudioSource for shutdown, startup and the alarm.
            powerSwitch.powerShutdownSound = powerSwitch.powerStartupSound = powerSwitch.GetComponent<AudioSource>();
            powerSwitch.gameObject.AddComponent<AtomiquePowerSoundsBehavior>().alarmSound = powerSwitch.GetComponent<AudioSource>();
        }
        NetworkServer.Spawn(console.gameObject);
        return console;
    }

    // The submarine's interior as the A* grid sees it: its two corner markers and a floor whose top is at y = 0.
    private static AStar Interior()
    {
        new GameObject("TopLeftSubInterior").transform.position = new Vector3(-1f, 3f, 0f);
        new GameObject("BottomRightSubInterior").transform.position = new Vector3(7f, -1f, 0f);
        // Centred at (3, -0.5) with size 8 by 1, the floor spans x -1 to 7 and y -1 to 0.
        Block("Floor", new Vector2(3f, -0.5f), new Vector2(8f, 1f));
        AStar astar = Scene.Add<AStar>("AStar");
        astar.groundCheckLayers = 1 << GroundLayer;
        return astar;
    }

    // The host with its local player; a crew member who dies leaves the player prefab's skeleton.
    private static PlayerNetworking StartHost()
    {
        GameObject player = PlayerLoop.CreatePrefab("Player", typeof(NetworkIdentity), typeof(Rigidbody2D), typeof(PlayerNetworking), typeof(MoveCharacter), typeof(HandleWeapons), typeof(HealthController), typeof(PlayerStats));
        player.tag = "Player";
        GameObject arm = Child(Child(Child(player, "Renderers"), "obj_UpperBody"), "obj_ArmRight", typeof(Animator), typeof(PointArm));
        Child(arm, "obj_WeaponPoint");
        arm.GetComponent<PointArm>().myAnimator = arm.GetComponent<Animator>();
        // Arm, movement, health and weapons behaviours are disabled on the prefab, so the host's
        // player and every crewmate made from it start with them off.
        arm.GetComponent<PointArm>().enabled = false;
        MoveCharacter move = player.GetComponent<MoveCharacter>();
        move.myHealthController = player.GetComponent<HealthController>();
        move.myWeaponScript = player.GetComponent<HandleWeapons>();
        move.enabled = false;
        move.myHealthController.enabled = false;
        move.myHealthController.mySwipeGraphic = Child(player, "SwipeGraphic");
        player.GetComponent<HandleWeapons>().backpack = Child(player, "Backpack");
        player.GetComponent<HandleWeapons>().enabled = false;
        PlayerNetworking networking = player.GetComponent<PlayerNetworking>();
        networking.GameSessionOptionsPrefab = PlayerLoop.CreatePrefab("Options", typeof(NetworkIdentity), typeof(GameSessionOptions));
        networking.LoaderPrefab = PlayerLoop.CreatePrefab("Loader", typeof(NetworkIdentity));
        networking.alertArrow = PlayerLoop.CreatePrefab("AlertArrow", typeof(NetworkIdentity), typeof(AlertArrowFollowBehavior));
        // Dead players leave this skeleton, with corner parts and a revive wheel holding 11 sprite
        // slots.
        networking.deadBody = PlayerLoop.CreatePrefab("Skeleton", typeof(NetworkIdentity), typeof(SkeletonBehavior));
        SkeletonBehavior skeleton = networking.deadBody.GetComponent<SkeletonBehavior>();
        skeleton.upperLeft = Child(networking.deadBody, "UpperLeft");
        skeleton.lowerRight = Child(networking.deadBody, "LowerRight");
        skeleton.ReviveWheel = PlayerLoop.CreatePrefab("ReviveWheel", typeof(NetworkIdentity), typeof(SpriteRenderer), typeof(ReviveWheelBehavior));
        skeleton.ReviveWheel.GetComponent<ReviveWheelBehavior>().reviveSprites = new Sprite[11];

        Steamworks.SteamAPI.Init();
        NetworkManager manager = new GameObject("NetworkManager", typeof(NetworkDiscovery), typeof(NetworkManagerBehavior)).GetComponent<NetworkManager>();
        manager.playerPrefab = player;
        manager.StartHost();
        // Two frames for the host's player to exist before its PlayerNetworking is returned.
        PlayerLoop.Step(2);
        return NetworkManagerBehavior.myPlayerNetworking;
    }

    // A bot prefab as the game holds it (its module controller, pathfinding and the given modules, with its feet, sides and body parts),
    // added to the crew by the host at the start position.
    private static GameObject AddBot(PlayerNetworking host, Vector3 start, params Type[] modules)
    {
        GameObject prefab = PlayerLoop.CreatePrefab("Bot", typeof(NetworkIdentity), typeof(Rigidbody2D), typeof(CrewMember), typeof(NPC_ModuleController));
        prefab.tag = "NPCPlayer";
        GameObject renderer = Child(prefab, "Renderers", typeof(Animator));
        NPC_Module_Pathfinding pathfinding = prefab.AddComponent<NPC_Module_Pathfinding>();
        pathfinding.myRenderer = renderer;
        pathfinding.myAnimator = renderer.GetComponent<Animator>();
        pathfinding.myUpperBody = Child(renderer, "UpperBody").transform;
        pathfinding.myHead = Child(renderer, "Head").transform;
        pathfinding.myCrouchCheck = Child(prefab, "CrouchCheck", typeof(CrouchCheckBehavior)).GetComponent<CrouchCheckBehavior>();
        pathfinding.groundCheckLayers = 1 << GroundLayer;
        pathfinding.wallCheckLayers = 1 << GroundLayer;
        // Corner pairs around the body: bul (-0.2, -0.45) with blr (0.2, -0.55) below it, lul/llr
        // on its left and rul/rlr on its right. For a bot at y 0.5 the lower box spans world y
        // 0.05 to -0.05, across the floor top at 0.
        pathfinding.blr = Point(prefab, "blr", 0.2f, -0.55f);
        pathfinding.bul = Point(prefab, "bul", -0.2f, -0.45f);
        pathfinding.lul = Point(prefab, "lul", -0.3f, 0.4f);
        pathfinding.llr = Point(prefab, "llr", -0.25f, 0f);
        pathfinding.rul = Point(prefab, "rul", 0.25f, 0.4f);
        pathfinding.rlr = Point(prefab, "rlr", 0.3f, 0f);
        foreach (Type module in modules)
        {
            prefab.AddComponent(module);
        }
        // One start position is reused, and moved to start for each bot.
        NetworkStartPosition startPosition = UnityEngine.Object.FindObjectOfType<NetworkStartPosition>();
        if (startPosition == null)
        {
            startPosition = Scene.Add<NetworkStartPosition>("StartPosition");
        }
        startPosition.transform.position = start;
        host.AddBotToGame(prefab, 0);
        PlayerLoop.Step();
        // The newest crew member is taken to be this bot, so bots are added one at a time.
        return NetworkManagerBehavior.crewMembers[NetworkManagerBehavior.crewMembers.Count - 1];
    }

    private static Transform Point(GameObject parent, string name, float x, float y)
    {
        Transform point = Child(parent, name).transform;
        // The position is local, so the point moves with its parent.
        point.localPosition = new Vector3(x, y, 0f);
        return point;
    }

    private static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        // Every part here is made with PlayerLoop.CreatePrefab, even under scene objects such as
        // consoles, and keeps its local transform.
        GameObject child = PlayerLoop.CreatePrefab(name, components);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    // Runs frames until the condition holds, moving the bot by the velocity its pathfinding asks of its body (the stand-in has no physics
    // engine; the floor holds it up). The path is searched on a pool thread, so frames wait for its answer.
    private static void Walk(GameObject bot, Func<bool> until, int frames = 200)
    {
        Rigidbody2D rb = bot.GetComponent<Rigidbody2D>();
        Stopwatch clock = Stopwatch.StartNew();
        // At a velocity of 2 and a frame of 0.02 s, the bot advances 0.04 per frame.
        for (int i = 0; i < frames && !until(); i++)
        {
            PlayerLoop.Step();
            bot.transform.position += new Vector3(rb.velocity.x * Time.deltaTime, 0f, 0f);
            // While the bot stands still during the first 1.5 s, a 2 ms sleep per frame gives the
            // pool thread time to answer the search; after that, frames run without waiting.
            if (rb.velocity.x == 0f && clock.ElapsedMilliseconds < 1500)
            {
                Thread.Sleep(2);
            }
        }
        // Fails if the frame budget runs out before the condition holds.
        Assert.True(until());
    }

    private static GameObject Block(string name, Vector2 center, Vector2 size)
    {
        // Each block is a ground-layer box collider centred on center, e.g. size (8, 1) at (3,
        // -0.5) reaches from x -1 to 7.
        GameObject block = new GameObject(name, typeof(BoxCollider2D));
        block.layer = GroundLayer;
        block.transform.position = center;
        block.GetComponent<BoxCollider2D>().size = size;
        return block;
    }

    // Asks the A* grid for a policy from start to goal, as a bot's pathfinding does, and waits for the search thread's answer.
    private static AStar.Action[,] Search(AStar astar, Vector2 start, Vector2 goal)
    {
        AStar.Action[,] found = null;
        using (ManualResetEventSlim done = new ManualResetEventSlim())
        {
            // The callback runs on the search thread. It stores the policy before Set, and Wait
            // makes that write visible here.
            astar.FindPath(start, goal, out AStar.AStarGrid grid, true, false, out AStar.Action[,] policy, p =>
            {
                found = p;
                done.Set();
            });
            // The two-second limit turns a search that never answers into a failure instead of a
            // hang.
            Assert.True(done.Wait(2000));
        }
        return found;
    }
}
