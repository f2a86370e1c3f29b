using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityStandIn;
using Xunit;

// The submarine's jobs: its consoles, piloting, the cannon, torpedoes, power, hull damage and flooding, on the in-process host.
public class SubmarineTests : GameTest
{
    private GameObject player;
    private SubStats subStats;

    public SubmarineTests()
    {
        GameControllerBehavior.subStats = null;
        GameControllerBehavior.submarine = null;
        GameControllerBehavior.cannon = null;
        GameControllerBehavior.playerInNavigation = null;
        GameControllerBehavior.playerInWeapons = null;
        GameControllerBehavior.mainPowerConsoleSwitch = null;
        GameControllerBehavior.floodSystemController = null;
        GameControllerBehavior.AllConsoles = new System.Collections.ArrayList();
        NetworkManagerBehavior.myLocalPlayer = null;
        NetworkManagerBehavior.myPlayerNetworking = null;
        MoveCharacter.viewingSub = false;
        ChatBoxSwitch.isChatting = false;
        AIDMBehavior.inCave = false;
        GameControllerBehavior.batteriesUsed = 0;
        GlobalStats.repairBooster = 0;
        GameControllerBehavior.exteriorCameraFollower = null;
        GameControllerBehavior.interiorCameraFollower = null;
        ExteriorCameraVariables.extCamera = null;
        InteriorCameraBehavior.interiorCamera = null;
    }

    // The host with its local player (arms free, standing at the origin) and the submarine's stats.
    private void StartHost()
    {
        GameObject player = PlayerLoop.CreatePrefab("Player", typeof(NetworkIdentity), typeof(PlayerNetworking), typeof(MoveCharacter), typeof(HandleWeapons), typeof(HealthController), typeof(PlayerStats), typeof(BoxCollider2D));
        player.tag = "Player";
        GameObject renderers = PlayerLoop.CreatePrefab("Renderers", typeof(SpriteRenderer));
        GameObject body = PlayerLoop.CreatePrefab("obj_UpperBody");
        GameObject arm = PlayerLoop.CreatePrefab("obj_ArmRight", typeof(PointArm));
        GameObject weaponPoint = PlayerLoop.CreatePrefab("obj_WeaponPoint");
        renderers.transform.SetParent(player.transform);
        body.transform.SetParent(renderers.transform);
        arm.transform.SetParent(body.transform);
        weaponPoint.transform.SetParent(arm.transform);
        MoveCharacter move = player.GetComponent<MoveCharacter>();
        move.myHealthController = player.GetComponent<HealthController>();
        move.myWeaponScript = player.GetComponent<HandleWeapons>();
        move.enabled = false;
        move.myHealthController.enabled = false;
        arm.GetComponent<PointArm>().enabled = false;
        player.GetComponent<HandleWeapons>().canDisarm = true;
        player.GetComponent<HandleWeapons>().backpack = PlayerLoop.CreatePrefab("Backpack");
        player.GetComponent<HandleWeapons>().switchSound = player.AddComponent<AudioSource>();
        player.GetComponent<PlayerNetworking>().GameSessionOptionsPrefab = PlayerLoop.CreatePrefab("Options", typeof(NetworkIdentity), typeof(GameSessionOptions));
        player.GetComponent<PlayerNetworking>().LoaderPrefab = PlayerLoop.CreatePrefab("Loader", typeof(NetworkIdentity));

        Steamworks.SteamAPI.Init();
        NetworkManager manager = new GameObject("NetworkManager", typeof(NetworkDiscovery), typeof(NetworkManagerBehavior)).GetComponent<NetworkManager>();
        manager.playerPrefab = player;
        manager.StartHost();

        subStats = Spawn<SubStats>("SubStats");
        subStats.subAlarmInterior = subStats.gameObject.AddComponent<AudioSource>();
        subStats.subAlarmExterior = subStats.gameObject.AddComponent<AudioSource>();
        PlayerLoop.Step(2);
        this.player = NetworkManagerBehavior.myLocalPlayer;
        this.player.GetComponent<HandleWeapons>().enabled = false;
        Assert.NotNull(this.player);
    }

    private static T Spawn<T>(string name, params Type[] more) where T : Component
    {
        T component = new GameObject(name, more).AddComponent<T>();
        NetworkServer.Spawn(component.gameObject);
        return component;
    }

    // The submarine out in the water, inside the level's bounds.
    private static MoveSubmarine AddSubmarine()
    {
        GameObject sub = new GameObject("Submarine", typeof(Rigidbody2D), typeof(SubmarineStateUpdater));
        sub.transform.position = new Vector3(200f, 0f, 0f);
        sub.GetComponent<NetworkIdentity>().localPlayerAuthority = true;
        MoveSubmarine move = sub.AddComponent<MoveSubmarine>();
        move.subSpeedScalar = 10f;
        move.subForceScalar = 100f;
        move.subRotationSpeed = 1f;
        move.torqueScalar = 1f;
        move.subAngleLimit = 45f;
        move.flipSpeed = 5f;
        move.engineSound = sub.AddComponent<AudioSource>();
        move.fuelSound = sub.AddComponent<AudioSource>();
        NetworkServer.Spawn(sub);
        GameControllerBehavior.submarine = sub;
        return move;
    }

    // A console as the submarine's interior holds it at x: its interaction area, its highlight and, for a power console, its sprites and battery slot.
    private static T AddConsole<T>(string name, float x, params Type[] more) where T : Console
    {
        T console = new GameObject(name, more).AddComponent<T>();
        console.transform.position = new Vector3(x, 0f, 0f);
        console.ULPoint = new GameObject("UL").transform;
        console.ULPoint.position = new Vector3(x - 1f, 1f, 0f);
        console.BRPoint = new GameObject("BR").transform;
        console.BRPoint.position = new Vector3(x + 1f, -1f, 0f);
        console.interactionHighlight = new GameObject("Highlight");
        if (console is PowerConsole power)
        {
            power.batterySlots = new[] { console.transform };
        }
        if (console is MainPowerConsoleSwitchBehavior mainSwitch)
        {
            mainSwitch.powerShutdownSound = mainSwitch.gameObject.AddComponent<AudioSource>();
            mainSwitch.powerStartupSound = mainSwitch.gameObject.AddComponent<AudioSource>();
            mainSwitch.gameObject.AddComponent<AtomiquePowerSoundsBehavior>().alarmSound = mainSwitch.gameObject.AddComponent<AudioSource>();
        }
        NetworkServer.Spawn(console.gameObject);
        return console;
    }

    private static T AddPowerConsole<T>(string name, float x) where T : PowerConsole
    {
        T console = AddConsole<T>(name, x, typeof(SpriteRenderer), typeof(Animator));
        Sprite[] sprites = new Sprite[4];
        EnginePowerConsoleBehavior engine = console as EnginePowerConsoleBehavior;
        ShieldsPowerConsoleBehavior shields = console as ShieldsPowerConsoleBehavior;
        WeaponsPowerConsoleBehavior weapons = console as WeaponsPowerConsoleBehavior;
        if (engine != null) engine.regularSprites = sprites;
        if (shields != null) shields.regularSprites = sprites;
        if (weapons != null) weapons.regularSprites = sprites;
        return console;
    }

    // Walks the player to a console, engages it, presses the keys there and leaves it.
    private void UseConsole(Console console, params KeyCode[] keys)
    {
        player.transform.position = console.transform.position;
        PlayerLoop.Step();
        Tap(KeyCode.E);
        foreach (KeyCode key in keys)
        {
            Tap(key);
        }
        PlayerLoop.Step(10);
        Tap(KeyCode.E);
        PlayerLoop.Step(10);
    }

    private static void Tap(KeyCode key)
    {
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

        Tap(KeyCode.E);
        Assert.True(nav.occupied);
        Assert.Same(player, nav.playerUsing);
        Assert.Same(player, GameControllerBehavior.playerInNavigation);
        Assert.True(sub.hasAuthority);

        PlayerLoop.Step(12);
        Tap(KeyCode.E);
        Assert.False(nav.occupied);
        Assert.Null(GameControllerBehavior.playerInNavigation);
        Assert.False(sub.hasAuthority);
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

        UseConsole(weapons, KeyCode.W, KeyCode.W, KeyCode.W);
        UseConsole(lights, KeyCode.W, KeyCode.W);
        UseConsole(shields, KeyCode.W, KeyCode.S);
        Assert.Equal(new[] { 2, 1, 0, 1 }, new[] { weapons.powerAmount, subStats.subLightsPower, subStats.subShieldsPower, subStats.subPower });

        UseConsole(engines, KeyCode.W, KeyCode.W);
        Assert.Equal(new[] { 1, 0 }, new[] { subStats.subEnginePower, subStats.subPower });
        Assert.False(engines.occupied);
    }

    [Fact]
    public void TheMainPowerSwitchCutsAllPowerAndBringsThePoolAndTheBatteriesBack()
    {
        StartHost();
        EnginePowerConsoleBehavior engines = AddPowerConsole<EnginePowerConsoleBehavior>("EnginePower", 10f);
        GameObject battery = PlayerLoop.CreatePrefab("InsertedBattery", typeof(SpriteRenderer), typeof(BatteryInsertedBehavior));
        battery.GetComponent<BatteryInsertedBehavior>().pulsatingLight = battery.GetComponent<SpriteRenderer>();
        engines.batteryInsertedPrefab = battery;
        MainPowerConsoleSwitchBehavior mainSwitch = AddConsole<MainPowerConsoleSwitchBehavior>("MainPowerSwitch", 20f, typeof(SpriteRenderer));
        MainPowerConsoleBehavior mainConsole = Spawn<MainPowerConsoleBehavior>("MainPowerConsole", typeof(SpriteRenderer));
        mainConsole.regularSprites = new Sprite[5];
        mainConsole.EMPStatic = new GameObject("EMPStatic", typeof(Animator));
        PlayerLoop.Step(2);

        UseConsole(engines, KeyCode.W);
        HandleWeapons hands = player.GetComponent<HandleWeapons>();
        hands.holdingBattery = true;
        hands.batteryHeld = Spawn<NetworkIdentity>("HeldBattery").gameObject;
        player.transform.position = engines.transform.position;
        PlayerLoop.Step();
        Tap(KeyCode.E);
        PlayerLoop.Step();
        Assert.False(hands.holdingBattery);
        Assert.Equal(1, engines.overChargeCount);
        Assert.Equal(new[] { 2, 3 }, new[] { subStats.subEnginePower, subStats.subPower });

        player.transform.position = mainSwitch.transform.position;
        PlayerLoop.Step(12);
        Tap(KeyCode.E);
        Tap(KeyCode.S);
        Assert.Equal(-1, mainSwitch.switchState);
        Assert.False(mainConsole.powerOn);
        Assert.Equal(new[] { 0, 0 }, new[] { subStats.subEnginePower, subStats.subPower });
        Assert.True(engines.occupied);

        PlayerLoop.Step(12);
        Tap(KeyCode.W);
        Assert.Equal(0, mainSwitch.switchState);
        Assert.True(mainConsole.powerOn);
        Assert.Equal(new[] { 1, 4 }, new[] { subStats.subEnginePower, subStats.subPower });
        Assert.False(engines.occupied);
    }

    [Fact]
    public void ThePilotTiltsTheSubmarineWithSubUpAndTurnsItAroundWithSubLeft()
    {
        StartHost();
        MoveSubmarine sub = AddSubmarine();
        NavigationConsoleBehavior nav = AddConsole<NavigationConsoleBehavior>("NavigationConsole", 0f);
        subStats.NetworksubEnginePower = 1;
        PlayerLoop.Step(2);

        Tap(KeyCode.A);
        Assert.Equal(1f, sub.horizDir);

        Tap(KeyCode.E);
        float spin = sub.rb.angularVelocity;
        Input.Press(KeyCode.W);
        PlayerLoop.Step(3);
        Input.Release(KeyCode.W);
        Assert.True(sub.syncSubRotation < -1f);
        Assert.True(sub.rb.angularVelocity < spin);

        Tap(KeyCode.A);
        PlayerLoop.Step(30);
        Assert.Equal(-1f, sub.horizDir);
        Assert.Equal(-1f, sub.transform.localScale.x, 2);
        Assert.True(sub.subForce > 0f);
        Assert.True(sub.rb.velocity.x < 0f);
    }

    // The weapons bay: the weapons power console, three torpedo tubes with their controller, and the cannon worked from the weapons console.
    private TorpedoTubeController AddWeaponsBay(out WeaponsConsoleBehavior console, out CannonBehaviour cannon)
    {
        WeaponsPowerConsoleBehavior power = AddPowerConsole<WeaponsPowerConsoleBehavior>("WeaponsPower", 10f);
        console = AddConsole<WeaponsConsoleBehavior>("WeaponsConsole", 0f, typeof(SpriteRenderer));
        TorpedoTubeController tubes = new GameObject("obj_TorpedoTubeController").AddComponent<TorpedoTubeController>();
        tubes.transform.position = new Vector3(20f, 0f, 0f);
        tubes.ULPointObj = new GameObject("UL");
        tubes.ULPointObj.transform.position = new Vector3(19f, 1f, 0f);
        tubes.BRPointObj = new GameObject("BR");
        tubes.BRPointObj.transform.position = new Vector3(21f, -1f, 0f);
        tubes.interactionHighlight = new GameObject("Highlight");
        tubes.powerConsole = power;
        tubes.myConsole = console;
        TorpedoTubeBehavior[] tube = new TorpedoTubeBehavior[3];
        for (int i = 0; i < 3; i++)
        {
            tube[i] = Spawn<TorpedoTubeBehavior>("Tube" + i, typeof(SpriteRenderer));
            tube[i].insertSound = tube[i].gameObject.AddComponent<AudioSource>();
        }
        tubes.TBehav1 = tube[0];
        tubes.TBehav2 = tube[1];
        tubes.TBehav3 = tube[2];
        NetworkServer.Spawn(tubes.gameObject);

        GameObject cannonObject = new GameObject("Cannon", typeof(NetworkIdentity), typeof(Animator));
        cannonObject.GetComponent<NetworkIdentity>().localPlayerAuthority = true;
        new GameObject("Shot", typeof(LineRenderer), typeof(ShotBehavior)).transform.SetParent(cannonObject.transform);
        cannon = cannonObject.AddComponent<CannonBehaviour>();
        cannon.rotationSound = cannonObject.AddComponent<AudioSource>();
        cannon.torpedo = PlayerLoop.CreatePrefab("ExteriorTorpedo", typeof(Rigidbody2D), typeof(ExternalTorpedoBehavior));
        cannon.torpedo.GetComponent<ExternalTorpedoBehavior>().upperLeft = cannon.torpedo.transform;
        cannon.torpedo.GetComponent<ExternalTorpedoBehavior>().bottomRight = cannon.torpedo.transform;
        cannon.torpedoController = tubes;
        cannon.powerConsole = power;
        cannon.myConsole = console;
        NetworkServer.Spawn(cannonObject);
        console.myCannon = cannonObject;
        ExteriorCameraVariables.extCamera = Scene.Add<Camera>("ExteriorCamera");
        InteriorCameraBehavior.interiorCamera = Scene.Add<Camera>("InteriorCamera");
        return tubes;
    }

    [Fact]
    public void APlayerCarriesATorpedoFromTheDispenserIntoAnUnlockedTube()
    {
        StartHost();
        GameObject held = PlayerLoop.CreatePrefab("InteriorTorpedo", typeof(SpriteRenderer), typeof(UnityEngine.Rendering.SortingGroup), typeof(InteriorTorpedoBehavior));
        InteriorTorpedoBehavior heldTorpedo = held.GetComponent<InteriorTorpedoBehavior>();
        heldTorpedo.myRenderer = held.GetComponent<SpriteRenderer>();
        heldTorpedo.grabSound = held.AddComponent<AudioSource>();
        GameObject[] mods = new GameObject[6];
        for (int i = 0; i < mods.Length; i++)
        {
            mods[i] = PlayerLoop.CreatePrefab("Mod" + i, typeof(SpriteRenderer));
            mods[i].transform.SetParent(held.transform);
        }
        heldTorpedo.laserMod = mods[0];
        heldTorpedo.ln2Mod = mods[1];
        heldTorpedo.acidMod = mods[2];
        heldTorpedo.homingMod = mods[3];
        heldTorpedo.rocketMod = mods[4];
        heldTorpedo.duplicatorMod = mods[5];
        player.GetComponent<PlayerNetworking>().interiorTorpedoPrefab = held;
        TorpedoTubeController tubes = AddWeaponsBay(out WeaponsConsoleBehavior console, out CannonBehaviour cannon);
        TorpedoDispenserBehavior dispenser = new GameObject("TorpedoDispenser").AddComponent<TorpedoDispenserBehavior>();
        dispenser.transform.position = new Vector3(30f, 0f, 0f);
        dispenser.startingTorpedoes = 5;
        dispenser.torpedoType = PlayerLoop.CreatePrefab("RackTorpedo", typeof(NetworkIdentity));
        dispenser.interactionHighlight = new GameObject("Highlight");
        NetworkServer.Spawn(dispenser.gameObject);
        PlayerLoop.Step(2);

        UseConsole(tubes.powerConsole, KeyCode.W);
        Assert.Equal(TorpedoTubeBehavior.TorpedoState.Empty, tubes.TBehav1.CurrentState);
        Assert.Equal(TorpedoTubeBehavior.TorpedoState.Locked, tubes.TBehav2.CurrentState);

        player.transform.position = dispenser.transform.position;
        PlayerLoop.Step();
        Tap(KeyCode.E);
        HandleWeapons hands = player.GetComponent<HandleWeapons>();
        Assert.True(hands.holdingTorpedo);
        Assert.Equal(4, dispenser.numTorpedoes);

        player.transform.position = tubes.transform.position;
        PlayerLoop.Step();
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
        Assert.True(tubes.Load());

        player.transform.position = console.transform.position;
        PlayerLoop.Step();
        Tap(KeyCode.E);
        Assert.Same(player, GameControllerBehavior.playerInWeapons);
        Assert.True(cannon.hasAuthority);
        Input.Press(KeyCode.W);
        PlayerLoop.Step(3);
        Input.Release(KeyCode.W);
        Assert.True(cannon.angularVel < 0f);
        Assert.NotEqual(0f, cannon.transform.eulerAngles.z);

        Tap(KeyCode.Z);
        Assert.Equal(WeaponsConsoleBehavior.AmmoType.TORPEDO, console.currentAmmoType);
        PlayerLoop.Step(25);
        Tap(KeyCode.Space);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ExternalTorpedoBehavior>());
        Assert.Equal(TorpedoTubeBehavior.TorpedoState.Empty, tubes.TBehav1.CurrentState);
        Assert.True(sub.rb.velocity.x < -100f);

        PlayerLoop.Step(30);
        Tap(KeyCode.Space);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ExternalTorpedoBehavior>());
    }

    // The flood system with its sounds and, as Unity's serializer leaves them, empty lists.
    private static FloodSystemControllerBehavior AddFloodSystem()
    {
        FloodSystemControllerBehavior flood = Scene.Add<FloodSystemControllerBehavior>("FloodSystem");
        flood.puddles = new System.Collections.Generic.List<PuddleBehavior>();
        flood.breaks = new System.Collections.Generic.List<BreakBehavior>();
        flood.myDrainSound = flood.gameObject.AddComponent<AudioSource>();
        flood.myFloodSound = flood.gameObject.AddComponent<AudioSource>();
        return flood;
    }

    // A hull break as SubStats spawns it, with the water stream it pours out while it is a leak.
    private static GameObject BreakPrefab()
    {
        GameObject breakPrefab = PlayerLoop.CreatePrefab("Break", typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(AudioSourceHandler), typeof(BreakBehavior));
        breakPrefab.tag = "Break";
        BreakBehavior prefabBreak = breakPrefab.GetComponent<BreakBehavior>();
        prefabBreak.floodSound = breakPrefab.AddComponent<AudioSource>();
        prefabBreak.subtleRepairSound = breakPrefab.AddComponent<AudioSource>();
        prefabBreak.maxScale = Vector3.one;
        prefabBreak.stream = PlayerLoop.CreatePrefab("WaterStream", typeof(BoxCollider2D), typeof(WaterStreamBehavior));
        prefabBreak.stream.GetComponent<WaterStreamBehavior>().waterLayer = ~0;
        breakPrefab.GetComponent<AudioSourceHandler>().myAudioSources = new[] { prefabBreak.floodSound };
        breakPrefab.GetComponent<AudioSourceHandler>().volumeMultipliers = new[] { 1f };
        return breakPrefab;
    }

    [Fact]
    public void HullDamageCostsSubHealthUntilTheSwungWrenchRepairsIt()
    {
        StartHost();
        AddFloodSystem();
        GameObject zone = new GameObject("BreakZone", typeof(BoxCollider2D));
        zone.tag = "BreakZone";
        zone.transform.position = new Vector3(50f, 0f, 0f);
        subStats.breakPrefab = BreakPrefab();
        DentBehavior dent = Spawn<DentBehavior>("Dent", typeof(BoxCollider2D));
        dent.tag = "Dent";
        dent.transform.position = zone.transform.position;
        PlayerLoop.Step(2);

        subStats.MakeBreakOrDent(SubStats.DENT, false, 0);
        PlayerLoop.Step(2);
        BreakBehavior hullBreak = UnityEngine.Object.FindObjectOfType<BreakBehavior>();
        Assert.Equal(20, hullBreak.health);
        Assert.Equal(46, subStats.subHealth);

        GameObject wrench = PlayerLoop.CreatePrefab("obj_wrench", typeof(SpriteRenderer), typeof(WrenchBehavior));
        WrenchBehavior prefabWrench = wrench.GetComponent<WrenchBehavior>();
        prefabWrench.damage = 10;
        prefabWrench.fixSound = wrench.AddComponent<AudioSource>();
        prefabWrench.upperLeft = PlayerLoop.CreatePrefab("UL");
        prefabWrench.upperLeft.transform.SetParent(wrench.transform);
        prefabWrench.upperLeft.transform.localPosition = new Vector3(-0.5f, 0.5f, 0f);
        prefabWrench.lowerRight = PlayerLoop.CreatePrefab("BR");
        prefabWrench.lowerRight.transform.SetParent(wrench.transform);
        prefabWrench.lowerRight.transform.localPosition = new Vector3(0.5f, -0.5f, 0f);
        Resources.Register("obj_wrench", wrench);
        HandleWeapons hands = player.GetComponent<HandleWeapons>();
        hands.SetItem(ItemType.wrench, ItemSlot.item1);
        player.transform.position = hullBreak.transform.position;
        hands.armMovement.swinging = true;
        PlayerLoop.Step(30);
        Assert.True(hullBreak == null);
        Assert.True(dent == null);
        Assert.Equal(50, subStats.subHealth);
    }

    [Fact]
    public void ALeakFloodsThePuddleBelowItThePumpLowersItAndTheDrainsEmptyItOnceRepaired()
    {
        StartHost();
        FloodSystemControllerBehavior flood = AddFloodSystem();
        GameObject zone = new GameObject("BreakZone", typeof(BoxCollider2D));
        zone.tag = "BreakZone";
        zone.transform.position = new Vector3(50f, 5f, 0f);
        subStats.breakPrefab = BreakPrefab();
        GameObject room = new GameObject("Room");
        PuddleBehavior puddle = new GameObject("Puddle", typeof(PolygonCollider2D), typeof(SpriteRenderer), typeof(PuddleStateUpdate)).AddComponent<PuddleBehavior>();
        puddle.tag = "Puddle";
        puddle.transform.SetParent(room.transform);
        puddle.transform.position = new Vector3(50f, 0f, 0f);
        new GameObject("PuddleTrigger", typeof(PuddleTriggerBehavior)).transform.SetParent(puddle.transform);
        puddle.maxYScale = 10f;
        NetworkServer.Spawn(puddle.gameObject);
        PlayerLoop.Step(2);
        puddle.OnRigged();
        PlayerLoop.Step(15);

        GameControllerBehavior.exteriorCameraFollower = Scene.Add<CameraPositionScript>("ExteriorCameraFollower");
        GameControllerBehavior.interiorCameraFollower = Scene.Add<FollowPlayer>("InteriorCameraFollower");
        GameControllerBehavior.exteriorCameraFollower.enabled = false;
        GameControllerBehavior.interiorCameraFollower.enabled = false;
        subStats.MakeBreakOrDent(SubStats.BREAK, true, 30);
        PlayerLoop.Step(40);
        BreakBehavior leak = UnityEngine.Object.FindObjectOfType<BreakBehavior>();
        Assert.Single(flood.breaks);
        Assert.Contains(puddle, flood.puddles);
        float flooded = puddle.volume;
        Assert.True(flooded > 5f);

        GameObject pump = PlayerLoop.CreatePrefab("obj_WaterPump", typeof(SpriteRenderer), typeof(WaterPumpBehavior));
        GameObject nozzle = PlayerLoop.CreatePrefab("Nozzle", typeof(CircleCollider2D), typeof(PumpWaterTriggerBehavior));
        nozzle.transform.SetParent(pump.transform);
        PumpWaterTriggerBehavior trigger = nozzle.GetComponent<PumpWaterTriggerBehavior>();
        trigger.myTrigger = nozzle.GetComponent<CircleCollider2D>();
        trigger.waterLayer = ~0;
        trigger.myPumpBehavior = pump.GetComponent<WaterPumpBehavior>();
        Resources.Register("obj_WaterPump", pump);
        player.GetComponent<HandleWeapons>().SetItem(ItemType.waterPump, ItemSlot.item1);
        player.transform.position = puddle.transform.position;
        PlayerLoop.Step(40);
        Assert.True(puddle.volume < flooded - 5f);

        leak.ApplyDamage(30, true, leak.transform.position, player);
        PlayerLoop.Step(40);
        Assert.Empty(flood.breaks);
        Assert.True(puddle.transform.localScale.y <= puddle.minYScale);
    }
}
