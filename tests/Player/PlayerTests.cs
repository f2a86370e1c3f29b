/*
 * Builds a full host with a local player and checks player behavior by pressing keys and stepping
 * frames. HostWithPlayer resets the game's statics and assembles the player prefab with the child
 * objects and prefabs its components use. It then starts a NetworkManagerBehavior host, starts the
 * game with the chosen loadout and returns the spawned local player. Trigger and collision events
 * are delivered by hand with SendMessage, and handheld items reach the game through Resources
 * after RegisterItem. The health numbers asserted here imply a starting maximum of 10: one hit of
 * 2 leaves 8, and the bed heals up to 10.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

// The player on the in-process host: walking and jumping, items, melee, death and revive, the brig, beds.
public class PlayerTests : GameTest
{
    [Fact]
    public void PressedKeysWalkThePlayerJumpItOnlyFromTheGroundAndClimbALadder()
    {
        GameObject player = HostWithPlayer();
        Rigidbody2D rb = player.GetComponent<Rigidbody2D>();
        Input.Press(KeyCode.D);
        PlayerLoop.Step(2);
        // Two frames with D held give a horizontal speed of 130 and set the walking flag on the
        // animator.
        Assert.Equal(130f, rb.velocity.x, 3);
        Assert.True(player.GetComponent<MoveCharacter>().anim.GetBool("isWalking"));

        Input.Release(KeyCode.D);
        Input.Press(KeyCode.Space);
        // There is no ground contact yet, so holding Space does not jump. Releasing D has also
        // stopped the horizontal motion, so the velocity is zero.
        PlayerLoop.Step(8);
        Assert.Equal(Vector2.zero, rb.velocity);

        GameObject floor = new GameObject("Floor", typeof(BoxCollider2D));
        // Layer 8 matches the feet's groundLayers mask of 1 << 8 from HostWithPlayer. A floor on
        // any other layer would not ground the player.
        floor.layer = 8;
        CheckGrounded feet = player.GetComponentInChildren<CheckGrounded>();
        feet.SendMessage("OnTriggerEnter2D", floor.GetComponent<Collider2D>());
        PlayerLoop.Step(2);
        // Once grounded, the Space key that is still held produces a jump speed of 100.
        Assert.Equal(100f, rb.velocity.y, 3);

        GameObject ladder = new GameObject("Ladder", typeof(BoxCollider2D));
        ladder.tag = "Ladder";
        // A Ladder-tagged trigger on the feet starts climbing. Gravity scale drops to 0, and
        // holding S moves the player down at 100.
        feet.SendMessage("OnTriggerEnter2D", ladder.GetComponent<Collider2D>());
        Input.Release(KeyCode.Space);
        Input.Press(KeyCode.S);
        PlayerLoop.Step(2);
        Assert.Equal(0f, rb.gravityScale);
        Assert.Equal(-100f, rb.velocity.y, 3);
    }

    [Fact]
    public void PickingUpFillsTheFreeSlotSwapSwitchesAndAFullHandDropsTheHeldItem()
    {
        GameObject player = HostWithPlayer(ItemType.wrench);
        HandleWeapons weapons = player.GetComponent<HandleWeapons>();
        // The backpack adds the second slot, item2, so the first pickup fills it and becomes the
        // held item.
        weapons._hasBackpack = true;

        PickUp(player, ItemType.pirateSword);
        Assert.Equal(ItemType.pirateSword, weapons.GetItem(ItemSlot.item2));
        Assert.Equal(ItemType.pirateSword, weapons.GetCurrentItem());

        // Q switches the held item back to the wrench in item1.
        Input.Press(KeyCode.Q);
        PlayerLoop.Step();
        Assert.Equal(ItemType.wrench, weapons.GetCurrentItem());

        // With both slots full, the knife replaces the held wrench in item1, and the wrench is
        // dropped as a new pickup where the knife lay.
        ItemPickupBehavior knife = PickUp(player, ItemType.butcherKnife);
        Assert.Equal(ItemType.butcherKnife, weapons.GetItem(ItemSlot.item1));
        Assert.Equal(ItemType.pirateSword, weapons.GetItem(ItemSlot.item2));
        // The dropped wrench comes from the wrench entry of itemDropPrefabs, the only drop prefab
        // filled in HostWithPlayer.
        ItemPickupBehavior dropped = Array.Find(UnityEngine.Object.FindObjectsOfType<ItemPickupBehavior>(), p => p.myItem == ItemType.wrench && !p.pickedUp);
        Assert.NotNull(dropped);
        Assert.Equal(knife.transform.position, dropped.transform.position);
        Assert.False(dropped.showDeadBody);
        // 160 frames later the knife's pickup object is destroyed, which Unity's == reports as
        // null.
        PlayerLoop.Step(160);
        Assert.True(knife == null);
    }

    [Fact]
    public void AMeleeSwingDamagesTheTaggedTargetsInItsReach()
    {
        GameObject player = HostWithPlayer(ItemType.pirateSword);
        // Both targets sit at (0.5, 0, 0), inside the sword's reach box from RegisterItem, so only
        // their tags tell them apart.
        InteractableWallDamageController wall = Target("InteractableWall", 1);
        InteractableWallDamageController untagged = Target("Untagged", 1);
        PlayerLoop.Step(2);
        Assert.True(wall.gameObject.activeSelf);

        Input.Press(KeyCode.Mouse0);
        PlayerLoop.Step();
        Input.Release(KeyCode.Mouse0);
        PlayerLoop.Step();
        Animator arm = player.GetComponentInChildren<PointArm>().myAnimator;
        // A click released after one frame sets the quick-swing flag.
        Assert.True(arm.GetBool("isSwingingQuick"));
        // With the arm in this swing state, two frames disable the tagged wall, while the untagged
        // target keeps its 1 health.
        arm.Play("ArmSwing 1");
        PlayerLoop.Step(2);

        Assert.False(wall.gameObject.activeSelf);
        Assert.Equal(1, untagged.health);

        // A crewmate's healthkit seen on this client rolls its cure once a heal, not again each frame of the swing.
        RegisterItem<healthkitBehavior>("obj_healthkit");
        healthkitBehavior kit = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("obj_healthkit")).GetComponent<healthkitBehavior>();
        kit.gameObject.SetActive(true);
        // The kit's myPlayer is another object, so this kit acts as a crewmate's. chanceToCure of
        // 100 makes each cure certain, so the second affliction staying proves the once-per-heal
        // rule.
        kit.myPlayer = new GameObject("Crewmate");
        kit.chanceToCure = 100f;
        // Neither of these objects is referenced again; only their presence in the scene matters
        // to the code under test.
        new GameObject("AfflictionHeart", typeof(Image));
        Scene.Add<ActivityLogBehavior>("ActivityLog").activityTextPrefab = PlayerLoop.CreatePrefab("ActivityText", typeof(Text));
        GameObject patient = new GameObject("Patient", typeof(NetworkIdentity), typeof(BoxCollider2D));
        patient.tag = "Player";
        // The patient stands on the kit, so its Player-tagged collider lies inside the kit's reach
        // box.
        patient.transform.position = kit.transform.position = new Vector3(30f, 0f, 0f);
        MouthBehavior mouth = Scene.Add<MouthBehavior>("Mouth", patient.transform);
        Scene.Add<DrownBehavior>("Drown", patient.transform);
        mouth.afflicted = true;
        PlayerLoop.Step(2);
        Assert.False(mouth.afflicted);
        mouth.afflicted = true;
        PlayerLoop.Step(2);
        Assert.True(mouth.afflicted);
    }

    [Fact]
    public void AFlintlockShotTakesOnlyTheFirstTaggedTargetInItsLine()
    {
        RegisterItem<FlintlockBehavior>("obj_flintlock");
        GameObject flintlockPrefab = Resources.Load<GameObject>("obj_flintlock");
        FlintlockBehavior flintlock = flintlockPrefab.GetComponent<FlintlockBehavior>();
        // Muzzle, trail, flash and smoke are attached to the registered prefab itself, so each
        // flintlock instantiated from it carries them.
        flintlock.flintlockEnd = Child(flintlockPrefab, "FlintlockEnd").transform;
        flintlock.myBulletTrail = Child(flintlockPrefab, "BulletTrail", typeof(LineRenderer), typeof(ShotBehavior)).GetComponent<ShotBehavior>();
        Child(flintlockPrefab, "MuzzleFlash", typeof(Animator));
        flintlock.smokeParticle = PlayerLoop.CreatePrefab("FlintlockSmoke", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(FlintlockSmokeParticleBehavior));
        new GameObject("Particle effects");
        GameObject player = HostWithPlayer(ItemType.flintlock);
        InteractableWallDamageController untagged = Target("Untagged", 1);
        InteractableWallDamageController enemy = Target("InteriorEnemy", 1);
        InteractableWallDamageController behind = Target("InteriorEnemy", 1);
        // Along the firing line are an untagged target 1 unit ahead, an enemy at 2.5 and a second
        // enemy at 3.5.
        untagged.transform.position = player.transform.position + new Vector3(1f, 0f, 0f);
        enemy.transform.position = player.transform.position + new Vector3(2.5f, 0f, 0f);
        behind.transform.position = player.transform.position + new Vector3(3.5f, 0f, 0f);
        PlayerLoop.Step(2);

        Input.Press(KeyCode.Mouse0);
        PlayerLoop.Step();
        Input.Release(KeyCode.Mouse0);
        PlayerLoop.Step();

        // The shot passes the untagged target unharmed and stops at the first InteriorEnemy,
        // leaving the enemy behind it active.
        Assert.False(enemy.gameObject.activeSelf);
        Assert.True(behind.gameObject.activeSelf);
        Assert.Equal(1, untagged.health);
    }

    [Fact]
    public void LethalDamageLeavesASkeletonWhereThePlayerFell()
    {
        GameObject player = HostWithPlayer();
        player.transform.position = new Vector3(3f, 1f, 0f);
        HealthController health = player.GetComponent<HealthController>();
        // 12 is more than the starting health of 10, so this single hit is lethal.
        health.ApplyDamage(12, false, Vector3.zero, null);
        PlayerLoop.Step(2);

        SkeletonBehavior skeleton = UnityEngine.Object.FindObjectOfType<SkeletonBehavior>();
        Assert.Equal(player, skeleton.myPlayer);
        // The skeleton marks where the player fell, (3, 1, 0). The player is hidden, parked at
        // naughtyBox and counted as dead.
        Assert.Equal(new Vector3(3f, 1f, 0f), skeleton.transform.position);
        Assert.True(health.dead);
        Assert.Equal(0, health.playerHealth);
        Assert.False(player.transform.Find("Renderers").gameObject.activeSelf);
        Assert.Equal(GameControllerBehavior.naughtyBox.transform.position, player.transform.position);
        Assert.Equal(1, NetworkManagerBehavior.numPlayersDead);

        // A shambler that grabs the fallen player lets them go again.
        GameControllerBehavior.shamblerDimensionSpawnPoint = new GameObject("ShamblerDimensionSpawnPoint");
        GameObject shamblerPrefab = PlayerLoop.CreatePrefab("Shambler", typeof(NetworkIdentity), typeof(Animator), typeof(InteriorEnemySwimBehavior), typeof(ShamblerBehavior));
        ShamblerBehavior shambler = shamblerPrefab.GetComponent<ShamblerBehavior>();
        shambler.anim = shamblerPrefab.GetComponent<Animator>();
        shambler.swimBehavior = shamblerPrefab.GetComponent<InteriorEnemySwimBehavior>();
        // The shambler's swim behavior is switched off before the prefab is copied, so every
        // instance starts with it off.
        shambler.swimBehavior.enabled = false;
        shambler.holdPlayerPoint = shamblerPrefab.transform;
        shambler.shamblerDimensions = new[] { PlayerLoop.CreatePrefab("ShamblerDimension", typeof(NetworkIdentity)) };
        shambler = UnityEngine.Object.Instantiate(shamblerPrefab).GetComponent<ShamblerBehavior>();
        NetworkServer.Spawn(shambler.gameObject);
        // The grab is requested on the dead player. The player is incapacitated at once, and two
        // frames later the shambler has let go.
        NetworkManagerBehavior.myPlayerNetworking.CmdRequestGrabbedByShambler(player, shambler.gameObject, false);
        Assert.True(player.GetComponent<MoveCharacter>().incapacitatedByEnemy);
        PlayerLoop.Step(2);
        Assert.Null(shambler.playerHolding);
        Assert.False(player.GetComponent<MoveCharacter>().incapacitatedByEnemy);
    }

    [Fact]
    public void HoldingDuckBesideACrewmatesSkeletonRevivesThem()
    {
        GameObject player = HostWithPlayer();
        GameObject crewmate = UnityEngine.Object.Instantiate(NetworkManager.singleton.playerPrefab, new Vector3(4f, 0f, 0f), Quaternion.identity);
        NetworkServer.Spawn(crewmate);
        crewmate.GetComponent<PlayerIdentification>().CmdRefreshSteamId("76561197960265730");
        PlayerLoop.Step();
        // 55 frames let the skeleton creation finish and mark the crewmate dead.
        crewmate.GetComponent<PlayerNetworking>().CallCmdCreateSkeleton(crewmate, crewmate.transform.position);
        PlayerLoop.Step(55);
        Assert.True(crewmate.GetComponent<HealthController>().dead);
        SkeletonBehavior skeleton = UnityEngine.Object.FindObjectOfType<SkeletonBehavior>();

        // The player stands on the skeleton, inside its revive box from (-1, 1) to (1, -1) set in
        // HostWithPlayer, and holds LeftControl.
        player.transform.position = skeleton.transform.position;
        Input.Press(KeyCode.LeftControl);
        PlayerLoop.Step(3);
        Assert.True(skeleton.beingRevived);
        Assert.Equal(player, skeleton.revivingPlayer);
        Input.Release(KeyCode.LeftControl);
        // Releasing before the revive completes stops it, and the crewmate stays dead.
        PlayerLoop.Step(30);
        Assert.False(skeleton.beingRevived);
        Assert.True(crewmate.GetComponent<HealthController>().dead);

        Input.Press(KeyCode.LeftControl);
        // This time the key is held without a break, and 30 frames are enough to complete the
        // revive.
        PlayerLoop.Step(30);

        HealthController health = crewmate.GetComponent<HealthController>();
        Assert.False(health.dead);
        // The revived crewmate returns with a maximum and current health of 9, one below the
        // starting 10. It appears half a unit above the spot where it fell.
        Assert.Equal(9, health.maxHealth);
        Assert.Equal(9, health.playerHealth);
        Assert.True(crewmate.transform.Find("Renderers").gameObject.activeSelf);
        Assert.Equal(new Vector3(4f, 0.5f, 0f), crewmate.transform.position);
        Assert.True(skeleton == null);
        Assert.Equal(0, NetworkManagerBehavior.numPlayersDead);
    }

    [Fact]
    public void ACrewmateWithAFakedSteamIdLeavesTheHostConnected()
    {
        GameObject player = HostWithPlayer();
        GameObject crewmate = UnityEngine.Object.Instantiate(NetworkManager.singleton.playerPrefab, new Vector3(4f, 0f, 0f), Quaternion.identity);
        NetworkServer.Spawn(crewmate);
        // A one-digit id is used here, unlike the 17-digit id in the revive test.
        crewmate.GetComponent<PlayerIdentification>().CmdRefreshSteamId("1");
        PlayerLoop.Step(150);
        // After 150 frames the host's own connection is still ready.
        Assert.True(player.GetComponent<NetworkIdentity>().connectionToClient.isReady);
    }

    [Fact]
    public void AHitLeavesThePlayerBrieflyUnhittableAndHealingStopsAtTheBoostedMaximum()
    {
        GameObject player = HostWithPlayer();
        HealthController health = player.GetComponent<HealthController>();
        health.ApplyDamage(2, false, new Vector3(1f, 0f, 0f), null);
        // The second hit lands in the same frame, during the unhittable window after the first, so
        // health stays at 10 − 2 = 8.
        health.ApplyDamage(3, false, new Vector3(1f, 0f, 0f), null);
        Assert.Equal(8, health.playerHealth);
        Assert.True(player.GetComponent<MoveCharacter>().inKnockback);

        PlayerLoop.Step(50);
        // After 50 frames the window has passed, so a hit of 3 gives 8 − 3 = 5.
        health.ApplyDamage(3, false, new Vector3(1f, 0f, 0f), null);
        Assert.Equal(5, health.playerHealth);

        GlobalStats.healthBooster = 2;
        // Negative damage heals. With healthBooster 2 the cap becomes 10 + 2, so 5 + 20 stops at
        // 12.
        health.ApplyDamage(-20, false, Vector3.zero, null);
        Assert.Equal(12, health.playerHealth);
    }

    [Fact]
    public void TheHostBrigsAPlayerWhoStaysInsideTheFencesUntilTheTimeIsUp()
    {
        GameObject player = HostWithPlayer();
        BrigBehavior brig = new GameObject("Brig", typeof(NetworkIdentity), typeof(BrigBehavior)).GetComponent<BrigBehavior>();
        brig.transform.position = new Vector3(10f, 0f, 0f);
        brig.ULPoint = new GameObject("BrigUL");
        brig.ULPoint.transform.position = new Vector3(8f, 2f, 0f);
        brig.BRPoint = new GameObject("BrigBR");
        brig.BRPoint.transform.position = new Vector3(12f, -2f, 0f);
        BrigButtonBehavior button = new GameObject("BrigButton", typeof(Button), typeof(BrigButtonBehavior)).GetComponent<BrigButtonBehavior>();
        button.countdownText = Scene.Add<Text>("Countdown");
        button.myPlayer = player;
        PlayerLoop.Step();

        // The button's player is sent to the brig's centre and a 30 count starts. The button stays
        // non-interactable until the player is released.
        button.BrigMyPlayer();
        PlayerLoop.Step();
        Assert.True(player.GetComponent<MoveCharacter>().brigged);
        Assert.Equal(brig.transform.position, player.transform.position);
        Assert.Equal("30", button.countdownText.text);
        Assert.False(button.GetComponent<Button>().interactable);

        // (20, 0, 0) lies outside the box from (8, 2) to (12, -2), so the next frame puts the
        // player back at the brig's centre.
        player.transform.position = new Vector3(20f, 0f, 0f);
        PlayerLoop.Step();
        Assert.Equal(brig.transform.position, player.transform.position);

        PlayerLoop.Step(50);
        Assert.Equal("29", button.countdownText.text);
        // Shortening the remaining time to 0.05 makes the release happen within five frames
        // instead of waiting out the count.
        brig.playersInBrig[0].timer = 0.05f;
        PlayerLoop.Step(5);
        Assert.Empty(brig.playersInBrig);
        Assert.False(player.GetComponent<MoveCharacter>().brigged);
        // A released player is moved to (0, -1.5, 0), the countdown text is cleared and the button
        // works again.
        Assert.Equal(new Vector3(0f, -1.5f, 0f), player.transform.position);
        Assert.Equal("", button.countdownText.text);
        Assert.True(button.GetComponent<Button>().interactable);
    }

    [Fact]
    public void LyingInABedHealsUpToTheMaximum()
    {
        GameObject player = HostWithPlayer();
        BedBehavior bed = new GameObject("Bed", typeof(NetworkIdentity), typeof(SpriteRenderer), typeof(BedBehavior)).GetComponent<BedBehavior>();
        bed.transform.position = new Vector3(0.5f, 0f, 0f);
        bed.ULPoint = new GameObject("BedUL").transform;
        // The bed's box spans (-1, 1) to (2, -1) around the bed at x 0.5, and E pressed inside it
        // puts the player in the bed.
        bed.ULPoint.position = new Vector3(-1f, 1f, 0f);
        bed.BRPoint = new GameObject("BedBR").transform;
        bed.BRPoint.position = new Vector3(2f, -1f, 0f);
        bed.interactionHighlight = new GameObject("BedHighlight");
        bed.timeToHeal = 0.5f;
        NetworkServer.Spawn(bed.gameObject);
        HealthController health = player.GetComponent<HealthController>();
        health.playerHealth = 7;
        PlayerLoop.Step(2);

        Input.Press(KeyCode.E);
        PlayerLoop.Step();
        Input.Release(KeyCode.E);
        Assert.Equal(player, bed.playerUsing);
        Input.Press(KeyCode.D);
        PlayerLoop.Step();
        // While the player is in bed, holding D does not move them.
        Assert.Equal(0f, player.GetComponent<Rigidbody2D>().velocity.x);
        PlayerLoop.Step(20);
        // With timeToHeal at 0.5, health rises one point at a time: still 7 after 21 frames, then
        // 8 after 31.
        Assert.Equal(7, health.playerHealth);
        PlayerLoop.Step(10);
        Assert.Equal(8, health.playerHealth);
        PlayerLoop.Step(150);
        // Healing stops at the maximum of 10.
        Assert.Equal(10, health.playerHealth);
    }

    // The player prefab as the game's scene and NetworkManager hold it, spawned as the host's local player; the game starts with the given loadout.
    private static GameObject HostWithPlayer(ItemType item1 = ItemType.none, ItemType item2 = ItemType.none)
    {
        // These objects are not referenced again here; only their presence in the scene matters.
        // The camera follower is kept disabled so its frames do not run.
        new GameObject("HealthText", typeof(Text), typeof(Animator));
        new GameObject("ScreenDamage", typeof(Animator));
        FollowPlayer follower = Scene.Add<FollowPlayer>("obj_CameraFollower");
        follower.enabled = false;
        // The game's statics outlive a test, so they are reset before each new host. Otherwise
        // players, bodies and deaths from an earlier test would still be counted.
        NetworkManagerBehavior.myLocalPlayer = null;
        NetworkManagerBehavior.allPlayersInGame.Clear();
        NetworkManagerBehavior.deadBodies.Clear();
        NetworkManagerBehavior.numPlayersDead = 0;
        GlobalStats.ResetAllGameSpecificStatics();
        ChatBoxSwitch.isChatting = MoveCharacter.viewingSub = GameSessionOptions.customGameStatic = GameSessionOptions.awakenedModeStatic = false;
        GameControllerBehavior.AllConsoles = new System.Collections.ArrayList();
        // Dead players are moved to naughtyBox, and the death test checks this (-50, 0, 0)
        // position.
        GameControllerBehavior.naughtyBox = new GameObject("NaughtyBox");
        GameControllerBehavior.naughtyBox.transform.position = new Vector3(-50f, 0f, 0f);
        GameControllerBehavior.hatchBehavior = Scene.Add<SubmarineHatchBehavior>("obj_Hatch");
        GameControllerBehavior.hatchBehavior.enabled = false;
        GameControllerBehavior.interiorCameraFollower = follower;

        // Every player component sits on one object. The children below are created by name
        // because code and tests look them up by path, such as Renderers.
        GameObject prefab = PlayerLoop.CreatePrefab("Player", typeof(NetworkIdentity), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animator),
            typeof(PlayerNetworking), typeof(PlayerNetworkingChannel4), typeof(MoveCharacter), typeof(HealthController), typeof(HandleWeapons), typeof(HandleCaves), typeof(PlayerStats), typeof(PlayerIdentification));
        prefab.tag = "Player";
        GameObject renderers = Child(prefab, "Renderers");
        GameObject upperBody = Child(renderers, "obj_UpperBody", typeof(SpriteRenderer));
        Child(upperBody, "obj_Head");
        GameObject arm = Child(upperBody, "obj_ArmRight", typeof(Animator), typeof(PointArm), typeof(AudioSource));
        Child(arm, "obj_WeaponPoint");

        PlayerNetworking networking = prefab.GetComponent<PlayerNetworking>();
        networking.alertArrow = PlayerLoop.CreatePrefab("AlertArrow", typeof(NetworkIdentity), typeof(AlertArrowFollowBehavior));
        networking.deadBody = PlayerLoop.CreatePrefab("Skeleton", typeof(NetworkIdentity), typeof(SkeletonBehavior));
        SkeletonBehavior skeleton = networking.deadBody.GetComponent<SkeletonBehavior>();
        skeleton.upperLeft = Child(networking.deadBody, "UpperLeft");
        skeleton.upperLeft.transform.localPosition = new Vector3(-1f, 1f, 0f);
        skeleton.lowerRight = Child(networking.deadBody, "LowerRight");
        skeleton.lowerRight.transform.localPosition = new Vector3(1f, -1f, 0f);
        // Both revive times are 0.4, short enough for the revive test's held frames to complete a
        // revive.
        skeleton.timeToRevive = skeleton.reviveTimer = 0.4f;
        skeleton.ReviveWheel = PlayerLoop.CreatePrefab("ReviveWheel", typeof(NetworkIdentity), typeof(SpriteRenderer), typeof(ReviveWheelBehavior));
        skeleton.ReviveWheel.GetComponent<ReviveWheelBehavior>().reviveSprites = new Sprite[11];
        networking.GameSessionOptionsPrefab = PlayerLoop.CreatePrefab("GameSessionOptions", typeof(NetworkIdentity), typeof(GameSessionOptions));
        networking.LoaderPrefab = PlayerLoop.CreatePrefab("SubInteriorLoader", typeof(NetworkIdentity));

        MoveCharacter move = prefab.GetComponent<MoveCharacter>();
        move.myBodyCollider = prefab.GetComponent<BoxCollider2D>();
        move.anim = prefab.GetComponent<Animator>();
        move.myHealthController = prefab.GetComponent<HealthController>();
        move.myWeaponScript = prefab.GetComponent<HandleWeapons>();
        move.jetpack = Child(prefab, "Jetpack");
        move.tox = Child(prefab, "Tox");
        move.repairTox = Child(prefab, "RepairTox");
        move.periscope = PlayerLoop.CreatePrefab("Periscope");
        move.lul = Child(prefab, "lul");
        move.llr = Child(prefab, "llr");
        move.rul = Child(prefab, "rul");
        move.rlr = Child(prefab, "rlr");
        move.jumpSound = Child(prefab, "JumpSound", typeof(AudioSource)).GetComponent<AudioSource>();
        CheckGrounded feet = Child(prefab, "GroundChecker", typeof(CheckGrounded)).GetComponent<CheckGrounded>();
        // Only layer 8 counts as ground, and the walking test puts its floor on that layer.
        feet.groundLayers = 1 << 8;
        // groundChecker is private, so reflection links the feet to MoveCharacter. A misnamed
        // field would make GetField return null and SetValue throw.
        typeof(MoveCharacter).GetField("groundChecker", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(move, feet);

        HandleWeapons weapons = prefab.GetComponent<HandleWeapons>();
        weapons.backpack = Child(prefab, "Backpack");
        weapons.switchSound = weapons.backpack.AddComponent<AudioSource>();
        weapons.canDisarm = true;
        prefab.GetComponent<HealthController>().mySwipeGraphic = Child(prefab, "SwipeGraphic");
        arm.GetComponent<PointArm>().whooshSound = arm.GetComponent<AudioSource>();
        arm.GetComponent<PointArm>().holdTime = 0.3f;

        RegisterItem<WrenchBehavior>("obj_wrench");
        RegisterItem<SwingWeaponBehavior>("obj_pirateSword");
        RegisterItem<ButcherKnifeBehavior>("obj_butcherKnife");
        // The array has one slot for each ItemType value below none, indexed by the enum value.
        // Only the wrench's drop prefab is filled, which is the one the pickup test drops.
        networking.itemDropPrefabs = new GameObject[(int)ItemType.none];
        networking.itemDropPrefabs[(int)ItemType.wrench] = ItemPickup(ItemType.wrench);

        NetworkManagerBehavior manager = new GameObject("NetworkManager", typeof(SteamManager), typeof(NetworkDiscovery), typeof(NetworkManagerBehavior)).GetComponent<NetworkManagerBehavior>();
        manager.AllEventsNull();
        manager.EnableAll();
        manager.playerPrefab = prefab;
        manager.StartHost();
        // The host is running one frame before the loadout statics are written, and they are
        // written before StartGame so the game starts with that loadout.
        PlayerLoop.Step();
        LoadoutBehavior.saveItem1 = item1;
        LoadoutBehavior.saveItem2 = item2;
        manager.StartGame();
        // myLocalPlayer was cleared above, so it now holds the player spawned by this host.
        return NetworkManagerBehavior.myLocalPlayer;
    }

    // A handheld item lying beside the player, picked up with Interact.
    private static ItemPickupBehavior PickUp(GameObject player, ItemType item)
    {
        // The pickup appears one unit right of the player and is spawned on the server before
        // Interact is pressed.
        ItemPickupBehavior pickup = UnityEngine.Object.Instantiate(ItemPickup(item), player.transform.position + new Vector3(1f, 0f, 0f), Quaternion.identity).GetComponent<ItemPickupBehavior>();
        NetworkServer.Spawn(pickup.gameObject);
        PlayerLoop.Step();
        Input.Press(KeyCode.E);
        // The trigger message is sent while E is held, and the 30 frames after release let the
        // pickup finish.
        pickup.SendMessage("OnTriggerStay2D", player.GetComponent<Collider2D>());
        Input.Release(KeyCode.E);
        PlayerLoop.Step(30);
        return pickup;
    }

    /// <summary>
    /// Builds a pickup prefab named after its item, with its interaction highlight as a child.
    /// </summary>
    private static GameObject ItemPickup(ItemType item)
    {
        GameObject go = PlayerLoop.CreatePrefab("Pickup " + item, typeof(NetworkIdentity), typeof(SpriteRenderer), typeof(ItemPickupBehavior));
        ItemPickupBehavior pickup = go.GetComponent<ItemPickupBehavior>();
        pickup.myItem = item;
        pickup.interactionHighlight = Child(go, "Highlight");
        return go;
    }

    // The handheld items the ItemFactory loads from Resources: a sprite, the swing's reach and its sounds.
    private static void RegisterItem<T>(string resource) where T : WeaponParent
    {
        GameObject go = PlayerLoop.CreatePrefab(resource, typeof(SpriteRenderer), typeof(AudioSource), typeof(T));
        T weapon = go.GetComponent<T>();
        weapon.upperLeft = Child(go, "UpperLeft");
        // The reach box runs from (-1, 1) to (2, -1) in the item's local space: from one unit
        // behind to two units ahead on x.
        weapon.upperLeft.transform.localPosition = new Vector3(-1f, 1f, 0f);
        weapon.lowerRight = Child(go, "LowerRight");
        weapon.lowerRight.transform.localPosition = new Vector3(2f, -1f, 0f);
        // Each public AudioSource field of T is pointed at the prefab's single AudioSource, so
        // every sound field the weapon has gets a source.
        foreach (FieldInfo sound in typeof(T).GetFields())
        {
            if (sound.FieldType == typeof(AudioSource))
            {
                sound.SetValue(weapon, go.GetComponent<AudioSource>());
            }
        }
        // Registering under the resource name lets Resources.Load find the prefab by that name.
        Resources.Register(resource, go);
    }

    /// <summary>
    /// Creates a box-collider target at (0.5, 0, 0), inside the default reach. Its tag decides
    /// whether swings and shots affect it.
    /// </summary>
    private static InteractableWallDamageController Target(string tag, int health)
    {
        InteractableWallDamageController target = new GameObject("Target", typeof(BoxCollider2D), typeof(InteractableWallDamageController)).GetComponent<InteractableWallDamageController>();
        target.tag = tag;
        target.health = health;
        target.transform.position = new Vector3(0.5f, 0f, 0f);
        return target;
    }

    /// <summary>
    /// Creates a named child with the given components. Passing false to SetParent keeps the
    /// child's local coordinates rather than its world position, so later local offsets are
    /// relative to the parent.
    /// </summary>
    private static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject child = PlayerLoop.CreatePrefab(name, components);
        child.transform.SetParent(parent.transform, false);
        return child;
    }
}
