/*
 * Puts one local player on an in-process host and builds around it only the submarine parts each
 * test needs: the hull body, consoles, power consoles, the weapons bay, and the break and flood
 * system. Input is simulated with Input.Press and Release plus PlayerLoop.Step, so every action
 * costs frames. Tap spends two frames per key, and UseConsole moves the player onto a console,
 * engages it with E, presses keys and leaves with E. Console areas span one unit either side of
 * the console, so a player placed at the console's position is inside it. Shared links live in
 * GameControllerBehavior and other statics, which the constructor resets before every test.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityStandIn;
using Xunit;

// The submarine's jobs on the in-process host: its consoles, piloting, the cannon, torpedoes, power, hull damage and flooding.
public class SubmarineTests : GameTest
{
    /// <summary>
    /// The local player the host spawns, set at the end of StartHost.
    /// </summary>
    private GameObject player;
    /// <summary>
    /// The SubStats that StartHost spawns; the power and health assertions read its fields.
    /// </summary>
    private SubStats subStats;
    /// <summary>
    /// The tool tips canvas whose prompt fields StartHost fills.
    /// </summary>
    private ToolTipsBehavior toolTips;

    /// <summary>
    /// Clears the static links that a previous test's submarine, consoles, cameras and flags left
    /// behind, and gives AllConsoles a new empty list.
    /// </summary>
    public SubmarineTests()
    {
        GameControllerBehavior.subStats = null;
        GameControllerBehavior.submarine = null;
        GameControllerBehavior.cannon = null;
        GameControllerBehavior.playerInNavigation = null;
        GameControllerBehavior.playerInWeapons = null;
        GameControllerBehavior.mainPowerConsoleSwitch = null;
        GameControllerBehavior.floodSystemController = null;
        GameControllerBehavior.exteriorCameraFollower = null;
        GameControllerBehavior.interiorCameraFollower = null;
        GameControllerBehavior.AllConsoles = new System.Collections.ArrayList();
        GameControllerBehavior.batteriesUsed = 0;
        NetworkManagerBehavior.myLocalPlayer = null;
        NetworkManagerBehavior.myPlayerNetworking = null;
        ExteriorCameraVariables.extCamera = null;
        InteriorCameraBehavior.interiorCamera = null;
        MoveCharacter.viewingSub = false;
        ChatBoxSwitch.isChatting = false;
        AIDMBehavior.inCave = false;
        GlobalStats.repairBooster = 0;
    }

    // The host with its local player (arms free, at the origin; walking and its own scripts left to the player's tests, its main scene's links made as the main scene's load makes them), the submarine's stats and the tool tips canvas with its prompts.
    private void StartHost()
    {
        // The prefab carries movement, weapon, health and stats scripts and a body collider, and
        // the host spawns it as the local player.
        GameObject prefab = PlayerLoop.CreatePrefab("Player", typeof(NetworkIdentity), typeof(PlayerNetworking), typeof(MoveCharacter), typeof(HandleWeapons), typeof(HealthController), typeof(PlayerStats), typeof(BoxCollider2D));
        prefab.tag = "Player";
        GameObject upperBody = Child(Child(prefab, "Renderers", typeof(SpriteRenderer)), "obj_UpperBody");
        Child(upperBody, "obj_Head");
        GameObject arm = Child(upperBody, "obj_ArmRight", typeof(PointArm));
        Child(arm, "obj_WeaponPoint");
        // PointArm, MoveCharacter and the health controller are disabled; the tests move the
        // player by setting its position directly.
        arm.GetComponent<PointArm>().enabled = false;
        MoveCharacter move = prefab.GetComponent<MoveCharacter>();
        move.myHealthController = prefab.GetComponent<HealthController>();
        move.myWeaponScript = prefab.GetComponent<HandleWeapons>();
        move.myBodyCollider = prefab.GetComponent<BoxCollider2D>();
        move.periscope = PlayerLoop.CreatePrefab("Periscope");
        move.enabled = false;
        move.myHealthController.enabled = false;
        move.myWeaponScript.canDisarm = true;
        move.myWeaponScript.backpack = PlayerLoop.CreatePrefab("Backpack");
        move.myWeaponScript.switchSound = Sound(move);
        prefab.GetComponent<PlayerNetworking>().GameSessionOptionsPrefab = PlayerLoop.CreatePrefab("Options", typeof(NetworkIdentity), typeof(GameSessionOptions));
        prefab.GetComponent<PlayerNetworking>().LoaderPrefab = PlayerLoop.CreatePrefab("Loader", typeof(NetworkIdentity));

        // Steam is initialised before the manager is created, and the host then starts with this
        // prefab as its player.
        Steamworks.SteamAPI.Init();
        NetworkManager manager = new GameObject("NetworkManager", typeof(NetworkDiscovery), typeof(NetworkManagerBehavior)).GetComponent<NetworkManager>();
        manager.playerPrefab = prefab;
        manager.StartHost();
        subStats = Spawn<SubStats>("SubStats");
        // One AudioSource serves both the interior and the exterior alarm.
        subStats.subAlarmInterior = subStats.subAlarmExterior = Sound(subStats);
        toolTips = Scene.Add<ToolTipsBehavior>("ToolTipsCanvas");
        // Every public GameObject field of ToolTipsBehavior gets a prompt child named after the
        // field, with an Image and a Text child, so any prompt the code switches on exists.
        foreach (System.Reflection.FieldInfo prompt in typeof(ToolTipsBehavior).GetFields())
        {
            if (prompt.FieldType == typeof(GameObject))
            {
                GameObject shown = Child(toolTips.gameObject, prompt.Name, typeof(UnityEngine.UI.Image));
                Child(shown, "Text", typeof(UnityEngine.UI.Text));
                prompt.SetValue(toolTips, shown);
            }
        }
        // Two frames are stepped so the host has spawned the local player. HandleWeapons is then
        // turned off and MainSceneChange is called.
        PlayerLoop.Step(2);
        player = NetworkManagerBehavior.myLocalPlayer;
        player.GetComponent<HandleWeapons>().enabled = false;
        player.GetComponent<MoveCharacter>().MainSceneChange();
    }

    private static GameObject Child(GameObject parent, string name, params Type[] types)
    {
        // The child is created through PlayerLoop.CreatePrefab with the given components and
        // placed under parent.
        GameObject child = PlayerLoop.CreatePrefab(name, types);
        child.transform.SetParent(parent.transform);
        return child;
    }

    private static AudioSource Sound(Component owner)
    {
        return owner.gameObject.AddComponent<AudioSource>();
    }

    private static GameObject Point(string name, float x, float y, params Type[] types)
    {
        // A plain object at (x, y, 0) with the given components; it is not spawned on the network.
        GameObject point = new GameObject(name, types);
        point.transform.position = new Vector3(x, y, 0f);
        return point;
    }

    private static T Spawn<T>(string name, params Type[] more) where T : Component
    {
        // Adds T to a new object and spawns that object on the server.
        T component = new GameObject(name, more).AddComponent<T>();
        NetworkServer.Spawn(component.gameObject);
        return component;
    }

    // The submarine out in the water, inside the level's bounds.
    private static MoveSubmarine AddSubmarine()
    {
        // Placed at x 200. localPlayerAuthority lets authority over the sub pass to the player at
        // the navigation console, which the navigation test checks through hasAuthority.
        GameObject sub = Point("Submarine", 200f, 0f, typeof(Rigidbody2D), typeof(SubmarineStateUpdater));
        sub.GetComponent<NetworkIdentity>().localPlayerAuthority = true;
        MoveSubmarine move = sub.AddComponent<MoveSubmarine>();
        move.subSpeedScalar = 10f;
        move.subForceScalar = 100f;
        move.subRotationSpeed = 1f;
        move.torqueScalar = 1f;
        move.subAngleLimit = 45f;
        move.flipSpeed = 5f;
        move.engineSound = move.fuelSound = Sound(move);
        NetworkServer.Spawn(sub);
        GameControllerBehavior.submarine = sub;
        return move;
    }

    // A console at x as the interior holds it: its interaction area and highlight, and what its kind links (battery slot, sprites, sounds).
    private static T AddConsole<T>(string name, float x, params Type[] more) where T : Console
    {
        // The console stands at (x, 0) with an interaction box from (x-1, 1) to (x+1, -1).
        T console = Point(name, x, 0f, more).AddComponent<T>();
        console.ULPoint = Point("UL", x - 1f, 1f).transform;
        console.BRPoint = Point("BR", x + 1f, -1f).transform;
        console.interactionHighlight = new GameObject("Highlight");
        // A power console's single battery slot is the console's own transform.
        if (console is PowerConsole power)
        {
            power.batterySlots = new[] { console.transform };
        }
        if (console is MainPowerConsoleSwitchBehavior mainSwitch)
        {
            mainSwitch.powerShutdownSound = mainSwitch.powerStartupSound = Sound(mainSwitch);
            mainSwitch.gameObject.AddComponent<AtomiquePowerSoundsBehavior>().alarmSound = Sound(mainSwitch);
        }
        NetworkServer.Spawn(console.gameObject);
        return console;
    }

    private static T AddPowerConsole<T>(string name, float x) where T : PowerConsole
    {
        // Power consoles also carry a SpriteRenderer and an Animator, and their regularSprites are
        // four-slot arrays of null sprites.
        T console = AddConsole<T>(name, x, typeof(SpriteRenderer), typeof(Animator));
        Sprite[] sprites = new Sprite[4];
        if (console is EnginePowerConsoleBehavior engine) engine.regularSprites = sprites;
        if (console is ShieldsPowerConsoleBehavior shields) shields.regularSprites = sprites;
        if (console is WeaponsPowerConsoleBehavior weapons) weapons.regularSprites = sprites;
        return console;
    }

    // Walks the player to a console, engages it, presses the keys there and leaves it.
    private void UseConsole(Console console, params KeyCode[] keys)
    {
        // One frame is stepped after the move so the console has seen the player before E is
        // tapped.
        player.transform.position = console.transform.position;
        PlayerLoop.Step();
        Tap(KeyCode.E);
        foreach (KeyCode key in keys)
        {
            Tap(key);
        }
        // Ten frames before leaving and ten after separate the presses on one console from the
        // next action.
        PlayerLoop.Step(10);
        Tap(KeyCode.E);
        PlayerLoop.Step(10);
    }

    private static void Tap(KeyCode key)
    {
        // The key is down for one frame and up for the next, so each tap costs two frames.
        Input.Press(key);
        PlayerLoop.Step();
        Input.Release(key);
        PlayerLoop.Step();
    }

    [Fact]
    public void PressingInteractAtTheNavigationConsoleEngagesItAndGivesThePlayerTheSubmarine()
    {
        StartHost();
        MoveSubmarine sub = AddSubmarine();
        NavigationConsoleBehavior nav = AddConsole<NavigationConsoleBehavior>("NavigationConsole", 0f);
        PlayerLoop.Step(2);

        // The player starts at the origin, which is on the navigation console at x 0, so E alone
        // engages it.
        Tap(KeyCode.E);
        Assert.True(nav.occupied);
        Assert.Same(player, nav.playerUsing);
        Assert.Same(player, GameControllerBehavior.playerInNavigation);
        Assert.True(sub.hasAuthority);

        // Twelve frames pass before the second E, which disengages the console and takes authority
        // back.
        PlayerLoop.Step(12);
        Tap(KeyCode.E);
        Assert.False(nav.occupied);
        Assert.Null(GameControllerBehavior.playerInNavigation);
        Assert.False(sub.hasAuthority);
    }

    [Fact]
    public void EngagingTheNavigationConsoleShowsTheDrivingPromptOnlyWhileToolTipsAreOn()
    {
        StartHost();
        AddSubmarine();
        AddConsole<NavigationConsoleBehavior>("NavigationConsole", 0f);
        // With tool tips off, engaging shows no driving prompt. After leaving, turning them on and
        // engaging again shows it.
        OptionsData.toolTips = false;
        PlayerLoop.Step(2);
        Tap(KeyCode.E);
        Assert.False(toolTips.drivingControls.activeSelf);

        PlayerLoop.Step(12);
        Tap(KeyCode.E);
        OptionsData.toolTips = true;
        PlayerLoop.Step(12);
        Tap(KeyCode.E);
        Assert.True(toolTips.drivingControls.activeSelf);
    }

    [Fact]
    public void ThePilotTiltsTheSubmarineWithSubUpAndTurnsItAroundWithSubLeft()
    {
        StartHost();
        MoveSubmarine sub = AddSubmarine();
        AddConsole<NavigationConsoleBehavior>("NavigationConsole", 0f);
        // The engine gets one unit of power. A tapped before engaging leaves horizDir at 1.
        subStats.NetworksubEnginePower = 1;
        PlayerLoop.Step(2);
        Tap(KeyCode.A);
        Assert.Equal(1f, sub.horizDir);

        Tap(KeyCode.E);
        float spin = sub.rb.angularVelocity;
        // Holding W for three frames while engaged tilts the submarine: the synced rotation falls
        // below -1 and the angular velocity drops.
        Input.Press(KeyCode.W);
        PlayerLoop.Step(3);
        Input.Release(KeyCode.W);
        Assert.True(sub.syncSubRotation < -1f);
        Assert.True(sub.rb.angularVelocity < spin);

        // A then 30 frames turns the sub around: horizDir becomes -1, the x scale flips to -1, and
        // forward force carries it towards negative x.
        Tap(KeyCode.A);
        PlayerLoop.Step(30);
        Assert.Equal(-1f, sub.horizDir);
        Assert.Equal(-1f, sub.transform.localScale.x, 2);
        Assert.True(sub.subForce > 0f);
        Assert.True(sub.rb.velocity.x < 0f);
    }

    [Fact]
    public void PowerConsolesMovePowerFromThePoolIntoEachSubsystemUpToItsCap()
    {
        StartHost();
        WeaponsPowerConsoleBehavior weapons = AddPowerConsole<WeaponsPowerConsoleBehavior>("WeaponsPower", 10f);
        LightConsoleBehavior lights = AddPowerConsole<LightConsoleBehavior>("LightsPower", 20f);
        ShieldsPowerConsoleBehavior shields = AddPowerConsole<ShieldsPowerConsoleBehavior>("ShieldsPower", 30f);
        EnginePowerConsoleBehavior engines = AddPowerConsole<EnginePowerConsoleBehavior>("EnginePower", 40f);
        PlayerLoop.Step(2);

        // The four asserted values add up to 4. Weapons stop at 2 after three presses, and lights
        // stop at 1 after two presses while the pool still held 2. Shields go up and back down to
        // 0, leaving 1 in the pool.
        UseConsole(weapons, KeyCode.W, KeyCode.W, KeyCode.W);
        UseConsole(lights, KeyCode.W, KeyCode.W);
        UseConsole(shields, KeyCode.W, KeyCode.S);
        Assert.Equal(new[] { 2, 1, 0, 1 }, new[] { weapons.powerAmount, subStats.subLightsPower, subStats.subShieldsPower, subStats.subPower });

        // Engines take the last unit; the second W finds the pool empty, so engines hold 1 and the
        // pool 0.
        UseConsole(engines, KeyCode.W, KeyCode.W);
        Assert.Equal(new[] { 1, 0 }, new[] { subStats.subEnginePower, subStats.subPower });
        Assert.False(engines.occupied);
    }

    [Fact]
    public void TheMainPowerSwitchCutsAllPowerAndBringsThePoolAndTheBatteriesBack()
    {
        StartHost();
        EnginePowerConsoleBehavior engines = AddPowerConsole<EnginePowerConsoleBehavior>("EnginePower", 10f);
        // The inserted-battery prefab's pulsating light is its own SpriteRenderer.
        engines.batteryInsertedPrefab = PlayerLoop.CreatePrefab("InsertedBattery", typeof(SpriteRenderer), typeof(BatteryInsertedBehavior));
        engines.batteryInsertedPrefab.GetComponent<BatteryInsertedBehavior>().pulsatingLight = engines.batteryInsertedPrefab.GetComponent<SpriteRenderer>();
        MainPowerConsoleSwitchBehavior mainSwitch = AddConsole<MainPowerConsoleSwitchBehavior>("MainPowerSwitch", 20f, typeof(SpriteRenderer));
        // The main power console is a separate spawned object from the switch console, and the
        // test reads powerOn from it.
        MainPowerConsoleBehavior mainConsole = Spawn<MainPowerConsoleBehavior>("MainPowerConsole", typeof(SpriteRenderer));
        mainConsole.regularSprites = new Sprite[5];
        mainConsole.EMPStatic = new GameObject("EMPStatic", typeof(Animator));
        PlayerLoop.Step(2);

        // One W puts a unit into engines, and the held battery is then set directly on
        // HandleWeapons.
        UseConsole(engines, KeyCode.W);
        HandleWeapons hands = player.GetComponent<HandleWeapons>();
        hands.holdingBattery = true;
        hands.batteryHeld = Spawn<NetworkIdentity>("HeldBattery").gameObject;
        player.transform.position = engines.transform.position;
        PlayerLoop.Step();
        // E at the engine console with a battery in hand inserts it. The hands are emptied,
        // overChargeCount becomes 1, engines 2 and pool 3, five units in all.
        Tap(KeyCode.E);
        PlayerLoop.Step();
        Assert.False(hands.holdingBattery);
        Assert.Equal(1, engines.overChargeCount);
        Assert.Equal(new[] { 2, 3 }, new[] { subStats.subEnginePower, subStats.subPower });

        player.transform.position = mainSwitch.transform.position;
        PlayerLoop.Step(12);
        // Switching down with S cuts power: switchState becomes -1, the console turns off, engines
        // and pool both drop to 0, and the engine console reports occupied while power is off.
        Tap(KeyCode.E);
        Tap(KeyCode.S);
        Assert.Equal(-1, mainSwitch.switchState);
        Assert.False(mainConsole.powerOn);
        Assert.Equal(new[] { 0, 0 }, new[] { subStats.subEnginePower, subStats.subPower });
        Assert.True(engines.occupied);

        PlayerLoop.Step(12);
        // W brings the switch back to 0 and power on. Engines restart at 1 with 4 in the pool,
        // again five in all, and the engine console is free.
        Tap(KeyCode.W);
        Assert.Equal(0, mainSwitch.switchState);
        Assert.True(mainConsole.powerOn);
        Assert.Equal(new[] { 1, 4 }, new[] { subStats.subEnginePower, subStats.subPower });
        Assert.False(engines.occupied);
    }

    // The weapons bay: the weapons power console, three torpedo tubes and their controller, and the cannon worked from the weapons console.
    private static TorpedoTubeController AddWeaponsBay(out WeaponsConsoleBehavior console, out CannonBehaviour cannon)
    {
        // The weapons power console is at x 10, the weapons console at 0, and the tube controller
        // at 20 with its interaction box from 19 to 21.
        WeaponsPowerConsoleBehavior power = AddPowerConsole<WeaponsPowerConsoleBehavior>("WeaponsPower", 10f);
        console = AddConsole<WeaponsConsoleBehavior>("WeaponsConsole", 0f, typeof(SpriteRenderer));
        TorpedoTubeController tubes = Point("obj_TorpedoTubeController", 20f, 0f).AddComponent<TorpedoTubeController>();
        tubes.ULPointObj = Point("UL", 19f, 1f);
        tubes.BRPointObj = Point("BR", 21f, -1f);
        tubes.interactionHighlight = new GameObject("Highlight");
        (tubes.powerConsole, tubes.myConsole) = (power, console);
        TorpedoTubeBehavior[] tube = new TorpedoTubeBehavior[3];
        for (int i = 0; i < 3; i++)
        {
            // Three tubes, each a separately spawned object with its own insert sound.
            tube[i] = Spawn<TorpedoTubeBehavior>("Tube" + i, typeof(SpriteRenderer));
            tube[i].insertSound = Sound(tube[i]);
        }
        (tubes.TBehav1, tubes.TBehav2, tubes.TBehav3) = (tube[0], tube[1], tube[2]);
        NetworkServer.Spawn(tubes.gameObject);

        // localPlayerAuthority lets the cannon's authority pass to the player at the weapons
        // console, and the child named Shot carries the line renderer and ShotBehavior.
        GameObject cannonObject = new GameObject("Cannon", typeof(NetworkIdentity), typeof(Animator));
        cannonObject.GetComponent<NetworkIdentity>().localPlayerAuthority = true;
        new GameObject("Shot", typeof(LineRenderer), typeof(ShotBehavior)).transform.SetParent(cannonObject.transform);
        cannon = cannonObject.AddComponent<CannonBehaviour>();
        cannon.rotationSound = Sound(cannon);
        // The exterior torpedo prefab uses its own transform as both corners of its bounds.
        cannon.torpedo = PlayerLoop.CreatePrefab("ExteriorTorpedo", typeof(Rigidbody2D), typeof(ExternalTorpedoBehavior));
        cannon.torpedo.GetComponent<ExternalTorpedoBehavior>().upperLeft = cannon.torpedo.transform;
        cannon.torpedo.GetComponent<ExternalTorpedoBehavior>().bottomRight = cannon.torpedo.transform;
        (cannon.torpedoController, cannon.powerConsole, cannon.myConsole) = (tubes, power, console);
        NetworkServer.Spawn(cannonObject);
        console.myCannon = cannonObject;
        // Both camera statics get fresh cameras; the constructor clears them before each test.
        ExteriorCameraVariables.extCamera = Scene.Add<Camera>("ExteriorCamera");
        InteriorCameraBehavior.interiorCamera = Scene.Add<Camera>("InteriorCamera");
        return tubes;
    }

    [Fact]
    public void APlayerCarriesATorpedoFromTheDispenserIntoAnUnlockedTube()
    {
        StartHost();
        // The carried-torpedo prefab, with a SpriteRenderer child for each of the six mods, is set
        // as PlayerNetworking's interior torpedo.
        GameObject carried = PlayerLoop.CreatePrefab("InteriorTorpedo", typeof(SpriteRenderer), typeof(UnityEngine.Rendering.SortingGroup), typeof(InteriorTorpedoBehavior));
        InteriorTorpedoBehavior torpedo = carried.GetComponent<InteriorTorpedoBehavior>();
        torpedo.myRenderer = carried.GetComponent<SpriteRenderer>();
        torpedo.grabSound = Sound(torpedo);
        torpedo.laserMod = Child(carried, "LaserMod", typeof(SpriteRenderer));
        torpedo.ln2Mod = Child(carried, "Ln2Mod", typeof(SpriteRenderer));
        torpedo.acidMod = Child(carried, "AcidMod", typeof(SpriteRenderer));
        torpedo.homingMod = Child(carried, "HomingMod", typeof(SpriteRenderer));
        torpedo.rocketMod = Child(carried, "RocketMod", typeof(SpriteRenderer));
        torpedo.duplicatorMod = Child(carried, "DuplicatorMod", typeof(SpriteRenderer));
        player.GetComponent<PlayerNetworking>().interiorTorpedoPrefab = carried;
        TorpedoTubeController tubes = AddWeaponsBay(out _, out _);
        // A dispenser at x 30 starting with five torpedoes.
        TorpedoDispenserBehavior dispenser = Point("TorpedoDispenser", 30f, 0f).AddComponent<TorpedoDispenserBehavior>();
        dispenser.startingTorpedoes = 5;
        dispenser.torpedoType = PlayerLoop.CreatePrefab("RackTorpedo", typeof(NetworkIdentity));
        dispenser.interactionHighlight = new GameObject("Highlight");
        NetworkServer.Spawn(dispenser.gameObject);
        PlayerLoop.Step(2);

        // One unit of weapons power leaves tube 1 Empty and tube 2 still Locked.
        UseConsole(tubes.powerConsole, KeyCode.W);
        Assert.Equal(TorpedoTubeBehavior.TorpedoState.Empty, tubes.TBehav1.CurrentState);
        Assert.Equal(TorpedoTubeBehavior.TorpedoState.Locked, tubes.TBehav2.CurrentState);

        player.transform.position = dispenser.transform.position;
        PlayerLoop.Step();
        // E at the dispenser puts a torpedo in the player's hands and counts it out, from five
        // down to four.
        Tap(KeyCode.E);
        HandleWeapons hands = player.GetComponent<HandleWeapons>();
        Assert.True(hands.holdingTorpedo);
        Assert.Equal(4, dispenser.numTorpedoes);

        player.transform.position = tubes.transform.position;
        PlayerLoop.Step();
        // E at the tube controller loads the carried torpedo into tube 1, and no interior torpedo
        // object remains afterwards.
        Tap(KeyCode.E);
        Assert.False(hands.holdingTorpedo);
        Assert.Equal(TorpedoTubeBehavior.TorpedoState.Loaded, tubes.TBehav1.CurrentState);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<InteriorTorpedoBehavior>());
    }

    [Fact]
    public void TheGunnerAimsTheCannonSwitchesToTorpedoesAndFiresTheLoadedOne()
    {
        StartHost();
        MoveSubmarine sub = AddSubmarine();
        TorpedoTubeController tubes = AddWeaponsBay(out WeaponsConsoleBehavior console, out CannonBehaviour cannon);
        PlayerLoop.Step(2);
        UseConsole(tubes.powerConsole, KeyCode.W);
        // Load is called directly to fill a tube, and it must return true.
        Assert.True(tubes.Load());

        player.transform.position = console.transform.position;
        PlayerLoop.Step();
        Tap(KeyCode.E);
        Assert.Same(player, GameControllerBehavior.playerInWeapons);
        Assert.True(cannon.hasAuthority);
        // Holding W turns the cannon, giving a negative angular velocity and a changed z angle.
        Input.Press(KeyCode.W);
        PlayerLoop.Step(3);
        Input.Release(KeyCode.W);
        Assert.True(cannon.angularVel < 0f);
        Assert.NotEqual(0f, cannon.transform.eulerAngles.z);

        PlayerLoop.Step(5);
        // Five frames later Z switches the ammo to torpedoes, and 25 more frames pass before Space
        // fires.
        Tap(KeyCode.Z);
        Assert.Equal(WeaponsConsoleBehavior.AmmoType.TORPEDO, console.currentAmmoType);
        PlayerLoop.Step(25);
        Tap(KeyCode.Space);
        // Exactly one exterior torpedo exists, pointing within 1 degree of the cannon's angle.
        // Tube 1 is emptied and the submarine is pushed to an x velocity below -100.
        ExternalTorpedoBehavior torpedo = Assert.Single(UnityEngine.Object.FindObjectsOfType<ExternalTorpedoBehavior>());
        Assert.Equal(cannon.transform.eulerAngles.z, torpedo.zRotation, 1f);
        Assert.Equal(TorpedoTubeBehavior.TorpedoState.Empty, tubes.TBehav1.CurrentState);
        Assert.True(sub.rb.velocity.x < -100f);

        PlayerLoop.Step(30);
        // No tube is loaded now, so a second Space 30 frames later adds no torpedo.
        Tap(KeyCode.Space);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ExternalTorpedoBehavior>());
    }

    // The hull: the break zone at (50, y) where SubStats places breaks, the break prefab with its water stream, the flood system (with the empty lists Unity's serializer gives it) and the shaking camera followers.
    private FloodSystemControllerBehavior AddHull(float zoneY)
    {
        // The break zone is tagged BreakZone at (50, zoneY). The hull test uses y 0, and the leak
        // test uses y 5, above its puddle at y 0.
        Point("BreakZone", 50f, zoneY, typeof(BoxCollider2D)).tag = "BreakZone";
        GameObject breakPrefab = PlayerLoop.CreatePrefab("Break", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(AudioSourceHandler), typeof(BreakBehavior));
        breakPrefab.tag = "Break";
        BreakBehavior hullBreak = breakPrefab.GetComponent<BreakBehavior>();
        hullBreak.floodSound = hullBreak.subtleRepairSound = Sound(hullBreak);
        hullBreak.maxScale = Vector3.one;
        hullBreak.stream = PlayerLoop.CreatePrefab("WaterStream", typeof(BoxCollider2D), typeof(WaterStreamBehavior));
        // ~0 sets every bit, so the stream's layer mask covers all layers.
        hullBreak.stream.GetComponent<WaterStreamBehavior>().waterLayer = ~0;
        // The handler gets one audio source and one volume multiplier, two arrays of equal length.
        breakPrefab.GetComponent<AudioSourceHandler>().myAudioSources = new[] { hullBreak.floodSound };
        breakPrefab.GetComponent<AudioSourceHandler>().volumeMultipliers = new[] { 1f };
        subStats.breakPrefab = breakPrefab;

        FloodSystemControllerBehavior flood = Scene.Add<FloodSystemControllerBehavior>("FloodSystem");
        flood.puddles = new List<PuddleBehavior>();
        flood.breaks = new List<BreakBehavior>();
        flood.myDrainSound = flood.myFloodSound = Sound(flood);
        (GameControllerBehavior.exteriorCameraFollower = Scene.Add<CameraPositionScript>("ExteriorCameraFollower")).enabled = false;
        (GameControllerBehavior.interiorCameraFollower = Scene.Add<FollowPlayer>("InteriorCameraFollower")).enabled = false;
        return flood;
    }

    // Puts a hand item (a prefab with its hit or pump area) in the player's first slot, as the loadout does through ItemFactory.
    private void GiveItem<T>(ItemType item, string prefabName, Action<T, GameObject> link) where T : WeaponParent
    {
        // The prefab is registered in Resources under its own name before SetItem puts the item in
        // slot one. link fills in the fields the item reads.
        GameObject prefab = PlayerLoop.CreatePrefab(prefabName, typeof(SpriteRenderer), typeof(T));
        link(prefab.GetComponent<T>(), prefab);
        Resources.Register(prefabName, prefab);
        player.GetComponent<HandleWeapons>().SetItem(item, ItemSlot.item1);
    }

    [Fact]
    public void HullDamageCostsSubHealthUntilTheSwungWrenchRepairsIt()
    {
        StartHost();
        AddHull(0f);
        DentBehavior dent = Point("Dent", 50f, 0f, typeof(BoxCollider2D)).AddComponent<DentBehavior>();
        dent.tag = "Dent";
        NetworkServer.Spawn(dent.gameObject);
        PlayerLoop.Step(2);
        // A dent is made without flooding. Two frames later there is one BreakBehavior with health
        // 20, and the sub's health is 46.
        subStats.MakeBreakOrDent(SubStats.DENT, false, 0);
        PlayerLoop.Step(2);
        BreakBehavior hullBreak = UnityEngine.Object.FindObjectOfType<BreakBehavior>();
        Assert.Equal(20, hullBreak.health);
        Assert.Equal(46, subStats.subHealth);

        GiveItem<WrenchBehavior>(ItemType.wrench, "obj_wrench", (wrench, prefab) =>
        {
            // The wrench deals 10 per hit inside a box reaching half a unit either side of its
            // centre.
            wrench.damage = 10;
            wrench.fixSound = Sound(wrench);
            wrench.upperLeft = Child(prefab, "UL");
            wrench.upperLeft.transform.localPosition = new Vector3(-0.5f, 0.5f, 0f);
            wrench.lowerRight = Child(prefab, "BR");
            wrench.lowerRight.transform.localPosition = new Vector3(0.5f, -0.5f, 0f);
        });
        player.transform.position = hullBreak.transform.position;
        // The player stands on the break with the arm swinging. Within 30 frames the break and the
        // dent are destroyed, and health is back at 50.
        player.GetComponent<HandleWeapons>().armMovement.swinging = true;
        PlayerLoop.Step(30);
        // Unity's overloaded == reports a destroyed object as null, while Assert.Null checks only
        // the reference, hence Assert.True with ==.
        Assert.True(hullBreak == null);
        Assert.True(dent == null);
        Assert.Equal(50, subStats.subHealth);
    }

    [Fact]
    public void ALeakFloodsThePuddleBelowItThePumpLowersItAndTheDrainsEmptyItOnceRepaired()
    {
        StartHost();
        FloodSystemControllerBehavior flood = AddHull(5f);
        // The puddle at (50, 0) sits below the break zone at y 5, inside a Room parent with a
        // trigger child, and its y scale tops out at 10.
        PuddleBehavior puddle = Point("Puddle", 50f, 0f, typeof(PolygonCollider2D), typeof(SpriteRenderer), typeof(PuddleStateUpdate)).AddComponent<PuddleBehavior>();
        puddle.tag = "Puddle";
        puddle.transform.SetParent(new GameObject("Room").transform);
        new GameObject("PuddleTrigger", typeof(PuddleTriggerBehavior)).transform.SetParent(puddle.transform);
        puddle.maxYScale = 10f;
        NetworkServer.Spawn(puddle.gameObject);
        PlayerLoop.Step(2);
        // OnRigged is called directly, then 15 frames are stepped before the leak is made.
        puddle.OnRigged();
        PlayerLoop.Step(15);

        // A flooding break with 30 as its last argument. After 40 frames the flood system lists
        // one break, has registered the puddle, and the puddle's volume is above 5.
        subStats.MakeBreakOrDent(SubStats.BREAK, true, 30);
        PlayerLoop.Step(40);
        BreakBehavior leak = UnityEngine.Object.FindObjectOfType<BreakBehavior>();
        Assert.Single(flood.breaks);
        Assert.Contains(puddle, flood.puddles);
        float flooded = puddle.volume;
        Assert.True(flooded > 5f);

        GiveItem<WaterPumpBehavior>(ItemType.waterPump, "obj_WaterPump", (pump, prefab) =>
        {
            PumpWaterTriggerBehavior nozzle = Child(prefab, "Nozzle", typeof(CircleCollider2D), typeof(PumpWaterTriggerBehavior)).GetComponent<PumpWaterTriggerBehavior>();
            nozzle.myTrigger = nozzle.GetComponent<CircleCollider2D>();
            nozzle.waterLayer = ~0;
            nozzle.myPumpBehavior = pump;
        });
        // Standing on the puddle with the pump for 40 frames must take more than 5 off the volume.
        player.transform.position = puddle.transform.position;
        PlayerLoop.Step(40);
        Assert.True(puddle.volume < flooded - 5f);

        // The player moves back to the origin, away from the puddle, before the leak takes 30
        // damage. Over 40 frames the break list empties and the puddle shrinks to minYScale or
        // below.
        player.transform.position = Vector3.zero;
        leak.ApplyDamage(30, true, leak.transform.position, player);
        PlayerLoop.Step(40);
        Assert.Empty(flood.breaks);
        Assert.True(puddle.transform.localScale.y <= puddle.minYScale);
    }
}
