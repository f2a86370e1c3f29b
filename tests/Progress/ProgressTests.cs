/*
 * Drives the game's progress between games through scripted frames: the leaderboard, loadout
 * confirmation, costume saving, catalog purchases, the stats and rank files, the cheat check and
 * the end-of-run rank screen. Each test builds only the objects and inspector links its behaviours
 * read, often inside a scene builder that PlayerLoop runs when that scene is loaded. It then
 * advances frames with PlayerLoop.Step before asserting. Much of the state lives in statics on
 * GlobalStats, NetworkManagerBehavior and GameControllerBehavior, so the constructor puts them
 * back to their start values before every test. Persistence is checked by clearing the in-memory
 * value and loading again, so a passing assertion can only come from files under DataFolder.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Steamworks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

// Progress between games: the costume, the loadout, the stats and rank at a game's end, the leaderboard, the catalog.
public class ProgressTests : GameTest
{
    /// <summary>
    /// xUnit creates a new instance for each test, so this constructor runs before every test and
    /// resets the process-wide statics an earlier test may have changed; without it a test's result
    /// would depend on the order the tests ran in.
    /// </summary>
    public ProgressTests()
    {
        // Initialised before anything else so every test can read the local Steam id, which names
        // the save folder the tests inspect.
        SteamAPI.Init();
        CheatCheckerBehavior.cheated = false;
        // customGameStatic set to true makes SaveStatData and SaveRank write nothing, as the
        // higher-rank test shows, so every test starts with it false.
        GameSessionOptions.customGameStatic = false;
        GlobalStats.applicationIsQuitting = false;
        // The cheat test sets this to true before saving, so it is reset along with the rank, gold
        // and depth.
        GlobalStats.mostRecentLoadSucceeded = false;
        // LoadStatData fills originalRank; nulling it here means any rank a test reads came from
        // that test's own load.
        GlobalStats.originalRank = null;
        GlobalStats.globalGold = 0;
        GlobalStats.globalDepth = 0;
        // FinishedRun sets both of these, so clearing them keeps one test's run out of the next.
        GameControllerBehavior.xpHandler = null;
        GameControllerBehavior.subStats = null;
        // The game-over, game-end, started and scene flags are set by the host and end-of-game
        // calls during a test.
        NetworkManagerBehavior.gameOverFired = false;
        NetworkManagerBehavior.firedOnGameEndEvent = false;
        NetworkManagerBehavior.gameStarted = false;
        NetworkManagerBehavior.loadedMainGameScene = false;
        NetworkManagerBehavior.myLocalPlayer = null;
        NetworkManagerBehavior.myPlayerNetworking = null;
        NetworkManagerBehavior.allPlayersInGame.Clear();
        LoadoutPlayerPanelBehavior.ClearAllStatics();
        // Reflection sets the private static stemmedSwearWords on Censor back to null, the same
        // reset the public statics above get.
        typeof(Censor).GetField("stemmedSwearWords", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    [Fact]
    public void LeaderboardWindowListsTheVesselsScoresInRankOrder()
    {
        new GameObject("SteamManager").AddComponent<SteamManager>();
        // Three Crevette scores and one Requin score. Sorted high to low, Crevette gives the local
        // user (2500), id 12 (1200), then id 11 (900), which is the order the row assertions
        // check.
        SteamUserStats.SetLeaderboardScoreForTest("CrevetteLeaderboard", new CSteamID(11), 900);
        SteamUserStats.SetLeaderboardScoreForTest("CrevetteLeaderboard", SteamUser.GetSteamID(), 2500);
        SteamUserStats.SetLeaderboardScoreForTest("CrevetteLeaderboard", new CSteamID(12), 1200);
        SteamUserStats.SetLeaderboardScoreForTest("RequinLeaderboard", new CSteamID(13), 700);
        LeaderboardWindowBehavior window = LeaderboardWindow();

        // The fetch completes over frames, so two frames are stepped before the rows are read.
        window.GrabLeaderboardEntries();
        PlayerLoop.Step(2);
        string[] rows = Rows(window);
        Assert.Equal(3, rows.Length);
        // Each row starts with "<place>. <persona name>." and ends with the score. The user's own
        // row uses GetPersonaName and the others use GetFriendPersonaName.
        Assert.StartsWith("1. " + SteamFriends.GetPersonaName() + ".", rows[0]);
        Assert.EndsWith("2500", rows[0]);
        Assert.StartsWith("2. " + SteamFriends.GetFriendPersonaName(new CSteamID(12)) + ".", rows[1]);
        Assert.EndsWith("900", rows[2]);

        // vesselNames lists Crevette and then Requin, so NextButton moves to the second board,
        // which holds only id 13's score of 700.
        window.NextButton();
        PlayerLoop.Step(2);
        Assert.Equal("Vessel: Requin", window.vesselText.text);
        rows = Rows(window);
        Assert.Single(rows);
        Assert.StartsWith("1. " + SteamFriends.GetFriendPersonaName(new CSteamID(13)) + ".", rows[0]);
    }

    [Fact]
    public void MyScoresListTheTenPlacesAboveAndBelowTheUser()
    {
        new GameObject("SteamManager").AddComponent<SteamManager>();
        // Forty entries are scored 5000 - place, so place 1 has 4999 and is highest, and the local
        // user sits at place 25 with 4975.
        for (int place = 1; place <= 40; place++)
        {
            SteamUserStats.SetLeaderboardScoreForTest("CrevetteLeaderboard", place == 25 ? SteamUser.GetSteamID() : new CSteamID((ulong)place), 5000 - place);
        }
        LeaderboardWindowBehavior window = LeaderboardWindow();
        window.GrabLeaderboardEntries();
        PlayerLoop.Step(2);
        // The global view shows 30 of the 40 entries.
        Assert.Equal(30, Rows(window).Length);

        // Switching to the user's own scores lists ten places on either side of place 25: places
        // 15 through 35, 21 rows, with the user at index 10.
        window.SetGlobalScoresBool(false);
        PlayerLoop.Step(2);
        string[] rows = Rows(window);
        Assert.Equal(21, rows.Length);
        Assert.StartsWith("15. ", rows[0]);
        Assert.StartsWith("25. " + SteamFriends.GetPersonaName() + ".", rows[10]);
    }

    [Fact]
    public void GameEndSavesTheRankEarnedFromTheRunsExperience()
    {
        // With no saved files yet, the load leaves the starting rank at subrank 1.
        GlobalStats.LoadStatData();
        Assert.Equal(1, GlobalStats.originalRank.subrank);
        // FinishedRun sets the sub's travelled depth to 300, and the four boss kills and the
        // revive are added to the same handler. The handler's total is then expected to be 2000 +
        // 50 + 300 = 2350.
        XPHandler xp = FinishedRun(300f);
        for (int i = 0; i < 4; i++)
        {
            xp.AddBossKilled();
        }
        xp.AddRevive();
        // Host supplies the network manager whose game-over and game-end calls drive the save
        // below; one frame is stepped after creating it.
        NetworkManagerBehavior manager = Host();
        PlayerLoop.Step();

        Assert.Equal(2000 + 50 + 300, xp.GetFinalXPBreakdown().totalXP);
        // The 2350 XP is expected to lift rank 0 from subrank 1 to subrank 2. earned is kept so it
        // can be compared with what the reload produces.
        Rank earned = GlobalStats.rank;
        Assert.Equal((0, 2), (earned.rank, earned.subrank));
        // One crewman, named with the "(Clone)" suffix that Unity's Instantiate gives a copy, with
        // one death and one torpedo loaded, so the first obituary card has values to show.
        GameObject crewman = new GameObject("obj_player(Clone)", typeof(PlayerStats));
        PlayerStats.SetName(crewman, "Nemo");
        PlayerStats.IncrementDeaths(crewman);
        PlayerStats.IncrementTorpedoes(crewman);
        StatsCanvasBehavior statsCanvas = null;
        // Four obituary cards, each given seven Text children named for the lines the obituary
        // fills in; the canvas and its links are built inside PlayerLoop.Build.
        GameObject[] cards = Enumerable.Range(1, 4).Select(i => new GameObject("Obituary" + i)).ToArray();
        PlayerLoop.Build(() =>
        {
            statsCanvas = Scene.Add<StatsCanvasBehavior>("StatsCanvas");
            statsCanvas.randomTitles = new[] { "The Brave" };
            foreach (string line in new[] { "PlayerName", "GoofyTitle", "Stats1", "Stats2", "Stats3", "Stats4", "Stats5" })
            {
                System.Array.ForEach(cards, card => Scene.Add<Text>(line).transform.SetParent(card.transform));
            }
            (statsCanvas.obituary1, statsCanvas.obituary2, statsCanvas.obituary3, statsCanvas.obituary4) = (cards[0], cards[1], cards[2], cards[3]);
        });
        PlayerLoop.Step();

        // Game over fires before the obituaries are filled. There is only one crewman, so only the
        // first card is filled and the second is expected to be inactive.
        manager.FireOnGameOver();
        statsCanvas.SetObituaryProperties();
        Assert.Equal("Nemo", cards[0].transform.Find("PlayerName").GetComponent<Text>().text);
        Assert.Equal("Deaths: 1", cards[0].transform.Find("Stats1").GetComponent<Text>().text);
        Assert.Equal("Torpedoes Loaded: 1", cards[0].transform.Find("Stats5").GetComponent<Text>().text);
        Assert.False(cards[1].activeSelf);
        // Ending the game towards the PlayMenu scene and stepping 12 frames is what writes the
        // stats and the rank. The .bak1 copies under the Steam id's folder are the evidence the
        // test checks.
        manager.CallFireOnGameEnd("PlayMenu");
        PlayerLoop.Step(12);

        string folder = Path.Combine(DataFolder, SteamUser.GetSteamID().ToString());
        Assert.True(File.Exists(Path.Combine(folder, "playerstats.dat.bak1")));
        Assert.True(File.Exists(Path.Combine(folder, "rank.dat.bak1")));

        // Clearing the in-memory rank and the XP handler before loading means subrank 2 and the
        // same percentage can only come from the files just written.
        GlobalStats.originalRank = null;
        GameControllerBehavior.xpHandler = null;
        GlobalStats.LoadStatData();
        Assert.Equal(2, GlobalStats.originalRank.subrank);
        Assert.Equal(earned.percentToNextSubRank, GlobalStats.originalRank.percentToNextSubRank);
    }

    [Fact]
    public void ConfirmedLoadoutsLetTheHostStartTheGame()
    {
        PublicItemVariables.LoadItemData();
        NetworkManagerBehavior manager = Host();
        bool allReady = false;
        // A handler on the static OnAllPlayersLoadoutReady event records whether it fired during
        // this test.
        NetworkManagerBehavior.OnAllPlayersLoadoutReady += () => allReady = true;
        manager.playerPrefab = PlayerPrefab();
        manager.StartHost();
        PlayerLoop.Step();
        LoadoutPlayerPanelBehavior panel = null;
        LoadoutItemButtonBehavior wrench = null, flintlock = null;
        // This builder runs when LoadScene names StableMainScene. It gives the panel its texts,
        // image and confirm buttons, the popup it opens, and one item button each for the wrench
        // and the flintlock.
        PlayerLoop.RegisterScene("StableMainScene", () =>
        {
            panel = Scene.Add<LoadoutPlayerPanelBehavior>("PlayerPanel");
            panel.slot1TextComponent = Scene.Add<Text>("Slot1Text");
            panel.slot2TextComponent = Scene.Add<Text>("Slot2Text");
            panel.slot1Sprite = Scene.Add<Image>("Slot1Image");
            panel.confirmButton = new GameObject("ConfirmButton");
            panel.confirmedButton = new GameObject("ConfirmedButton");
            LoadoutPopoutPanelBehavior popup = Scene.Add<LoadoutPopoutPanelBehavior>("LoadoutPopup");
            popup.itemDescription = Scene.Add<Text>("ItemDescription");
            popup.panelBehavior = panel;
            panel.loadoutPopup = popup.gameObject;
            wrench = ItemButton(ItemType.wrench, popup);
            flintlock = ItemButton(ItemType.flintlock, popup);
        });
        PlayerLoop.LoadScene("StableMainScene");
        PlayerLoop.Step(2);

        // After slot one is picked and wrench and then flintlock are pressed, the test expects
        // wrench to remain the selected item. SelectButton then copies it into saveItem1 and into
        // the slot's text.
        panel.SlotOnePick();
        wrench.Selected();
        flintlock.Selected();
        Assert.Equal(ItemType.wrench, LoadoutPopoutPanelBehavior.selectedItem);
        panel.loadoutPopup.GetComponent<LoadoutPopoutPanelBehavior>().SelectButton();
        Assert.Equal(ItemType.wrench, LoadoutBehavior.saveItem1);
        Assert.Equal("wrench", panel.slot1TextComponent.text);

        // Confirm followed at once by UnConfirm, before any frame runs, must leave nobody in
        // playersLoadoutReady and the ready event unfired.
        panel.Confirm();
        panel.UnConfirm();
        PlayerLoop.Step(10);
        Assert.Empty(manager.playersLoadoutReady);
        Assert.False(allReady);
        // A confirm that stands for ten frames puts just the local player in the ready list, shows
        // the confirmed button, fires the event and starts the game on this one-player host.
        panel.Confirm();
        PlayerLoop.Step(10);
        Assert.Equal(new[] { NetworkManagerBehavior.myLocalPlayer }, manager.playersLoadoutReady);
        Assert.True(panel.confirmedButton.activeSelf);
        Assert.True(allReady);
        Assert.True(NetworkManagerBehavior.gameStarted);
    }

    [Fact]
    public void SavedCostumeAndNameComeBackOnTheNextVisit()
    {
        PublicItemVariables.LoadItemData();
        // Sprites are registered under the Resources paths the costume code loads. Each is named
        // Both_<part>_<costume>, so a renderer's sprite name tells which costume dressed it.
        foreach (string costume in new[] { "Naked", "PoorSuit", "StripedSuitBlue" })
        {
            foreach (string part in new[] { "LeftSleeve", "MalePantLeg", "RightSleeve", "Shirt" })
            {
                Resources.Register("Costumes/Attire/" + costume + "/" + part, Scene.Sprite("Both_" + part + "_" + costume));
            }
        }
        foreach (string part in new[] { "LeftArm", "MaleLeg", "RightArm", "Torso" })
        {
            Resources.Register("Skins/" + part, Scene.Sprite("Both_" + part + "_Skin1"));
        }
        Resources.Register("Heads/Skin1", Scene.Sprite("Both_Head_Skin1"));
        Resources.Register("Costumes/Hats/NoHat", Scene.Sprite("Hat_NoHat"));
        Resources.Register("FaceHair/NoFaceHair", Scene.Sprite("FacialHair_NoFaceHair"));
        Resources.Register("Hair/Bob", Scene.Sprite("Both_Hair_Bob"));
        Resources.Register("Mouths/Pout", Scene.Sprite("Both_Mouth_Pout"));
        Resources.Register("Noses/Tiny", Scene.Sprite("Both_Nose_Tiny"));
        NetworkManagerBehavior manager = Host();
        manager.playerPrefab = PlayerPrefab();
        CustomizationVariables menu = null;
        // The pet list takes every PetType value after the first and pairs it with the Items
        // member of the same name. Enum.Parse throws if that member does not exist.
        PlayerLoop.RegisterScene("CustomizationScene", () =>
        {
            Scene.Add<CustomizationSelector>("CustomizationSelector");
            Scene.Add<PetFactory>("PetFactory").petList = System.Enum.GetValues<PetType>().Skip(1)
                .Select(pet => new PetFactory.PetInfo { petType = pet, petItemEnum = System.Enum.Parse<PublicItemVariables.Items>(pet.ToString()) }).ToList();
            menu = Scene.Add<CustomizationVariables>("CustomizationVariables");
            InputField nameBox = Scene.Add<InputField>("NameTextBox");
            Scene.Add<Text>("Text").transform.SetParent(nameBox.transform);
            // The inspector link to the name box is a private serialized field.
            typeof(CustomizationVariables).GetField("NameTextBox", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(menu, nameBox);
        });
        // The scene is loaded before the host starts, and 30 frames are stepped so the local
        // player has spawned and been dressed before it is read.
        PlayerLoop.LoadScene("CustomizationScene");
        manager.StartHost();
        PlayerLoop.Step(30);
        GameObject player = NetworkManagerBehavior.myLocalPlayer;
        SpriteRenderer shirt = player.transform.Find("Renderers/obj_UpperBody/obj_Torso/obj_Shirt").GetComponent<SpriteRenderer>();
        string randomName = player.transform.Find("WorldCanvas/PlayerName").GetComponent<Text>().text;
        // The shown name must be non-empty and a prefix of one of menu.randomNames, so a shortened
        // random name also passes.
        Assert.Contains(menu.randomNames, name => !string.IsNullOrEmpty(randomName) && name.StartsWith(randomName));

        // Cycles costumes until PoorSuit comes up; on the way the cycle must never land on
        // StripedSuitBlue.
        while (menu.attireName != "PoorSuit")
        {
            menu.NextCostume();
            Assert.NotEqual("StripedSuitBlue", menu.attireName);
        }
        GameObject.Find("NameTextBox").transform.Find("Text").GetComponent<Text>().text = "Captain Nemo"; // what the box shows as the player types
        // TextChange picks up the typed name before SaveCostume stores the costume and the name.
        menu.TextChange();
        menu.SaveCostume();
        // Moving on after the save dresses the shirt in Naked at once, so the PoorSuit seen after
        // the reload can only come from the save.
        menu.NextCostume();
        Assert.Equal("Both_Shirt_Naked", shirt.sprite.name);

        // Reloading the scene rebuilds the menu. The saved costume and name must come back both on
        // the menu and on the player's renderers, name label and PlayerStats.
        PlayerLoop.LoadScene("CustomizationScene");
        PlayerLoop.Step(30);
        Assert.Equal("PoorSuit", menu.attireName);
        Assert.Equal("Both_Shirt_PoorSuit", shirt.sprite.name);
        Assert.Equal("Both_Torso_Skin1", player.transform.Find("Renderers/obj_UpperBody/obj_Torso").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("Captain Nemo", player.transform.Find("WorldCanvas/PlayerName").GetComponent<Text>().text);
        Assert.Equal("Captain Nemo", player.GetComponent<PlayerStats>().player_name);
    }

    [Fact]
    public void CatalogSellsWhatTheRankAllowsAndKeepsThePurchase()
    {
        // Starts from saved stats: 500 gold, 1200 depth and rank (1, 2, 0).
        SaveHelper.SaveData("playerstats.dat", new System.Collections.Generic.Dictionary<string, object>
        {
            { "globalGold", 500 }, { "globalDepth", 1200 }, { "rank", new Rank(1, 2, 0f) }
        });
        GlobalStats.LoadStatData();
        PlayerLoop.RegisterScene("Catalog", () =>
        {
            new GameObject("Curtains", typeof(Animator));
            Scene.Add<Text>("GoldCounterText");
            new GameObject("ItemPanel");
            Scene.Add<CatalogConfirmationWindowBehavior>("ConfirmationWindow");
            CatalogManagerBehavior catalog = Scene.Add<CatalogManagerBehavior>("CatalogManager");
            catalog.curtainSound = catalog.gameObject.AddComponent<AudioSource>();
            // The bowler costs 300 and unlocks at rank 0. The sherlock costs 100 but unlocks at
            // rank 3, above the saved rank 1, so only the bowler's button is expected to appear.
            catalog.bowlerBrownButton = CatalogButton(PublicItemVariables.Items.bowlerBrown, 300, 0);
            catalog.sherlockButton = CatalogButton(PublicItemVariables.Items.sherlock, 100, 3);
        });
        PlayerLoop.LoadScene("Catalog");
        PlayerLoop.Step(2);
        CatalogItemButtonBehavior bowler = Object.FindObjectsOfType<CatalogItemButtonBehavior>().Single();
        Assert.Equal(PublicItemVariables.Items.bowlerBrown, bowler.itemIdentity);
        Assert.Equal("300", bowler.transform.Find("CoinIcon/Price").GetComponent<Text>().text);

        // Buying the bowler takes 300 of the 500 gold, leaving 200, and removes its button within
        // one frame.
        bowler.Confirmation();
        GameObject.Find("ConfirmationWindow").GetComponent<CatalogConfirmationWindowBehavior>().Confirm();
        PlayerLoop.Step();
        Assert.Equal(200, GlobalStats.globalGold);
        Assert.Empty(Object.FindObjectsOfType<CatalogItemButtonBehavior>());

        // What is in memory is forgotten: the reopened catalog and the stats come from the files.
        PublicItemVariables.SetPurchased(PublicItemVariables.Items.bowlerBrown, false);
        GlobalStats.globalGold = 0;
        // The catalog is loaded before the stats are reloaded. The purchase must come back from
        // saved item data, which leaves no button, and the 200 gold must come back from the stats
        // file.
        PlayerLoop.LoadScene("Catalog");
        PlayerLoop.Step(2);
        GlobalStats.LoadStatData();
        Assert.True(PublicItemVariables.GetPurchased(PublicItemVariables.Items.bowlerBrown));
        Assert.Empty(Object.FindObjectsOfType<CatalogItemButtonBehavior>());
        Assert.Equal(200, GlobalStats.globalGold);
    }

    [Fact]
    public void LoadingKeepsTheHigherRankOfTheTwoFilesAndACustomGameSavesNothing()
    {
        // playerstats.dat holds rank (2, 1) and rank.dat holds the higher (3, 4, 0.5). The load
        // takes rank 3, subrank 4 from rank.dat, and the gold and depth from playerstats.dat.
        SaveHelper.SaveData("playerstats.dat", new System.Collections.Generic.Dictionary<string, object>
        {
            { "globalGold", 50 }, { "globalDepth", 900 }, { "rank", new Rank(2, 1, 0f) }
        });
        SaveHelper.SaveData("rank.dat", new System.Collections.Generic.Dictionary<string, object> { { "rank", new Rank(3, 4, 0.5f) } });
        GlobalStats.LoadStatData();
        Assert.Equal((3, 4, 50, 900), (GlobalStats.originalRank.rank, GlobalStats.originalRank.subrank, GlobalStats.globalGold, GlobalStats.globalDepth));

        string folder = Path.Combine(DataFolder, SteamUser.GetSteamID().ToString());
        // In a custom game after game over, saving must add nothing: the folder still holds only
        // the two files written above, and the 5000 gold stays in memory only.
        GameSessionOptions.customGameStatic = true;
        NetworkManagerBehavior.gameOverFired = true;
        GlobalStats.globalGold = 5000;
        GlobalStats.SaveStatData();
        GlobalStats.SaveRank();
        Assert.Equal(2, Directory.GetFiles(folder).Length);

        // Once the game is no longer custom, the same calls do save, and this single save leaves
        // no rank.dat.bak2 behind.
        GameSessionOptions.customGameStatic = false;
        GlobalStats.SaveRank();
        GlobalStats.SaveStatData();
        Assert.False(File.Exists(Path.Combine(folder, "rank.dat.bak2")));
        // Reloading gives back rank (3, 4) together with the 5000 gold now on disk.
        GlobalStats.originalRank = null;
        GlobalStats.LoadStatData();
        Assert.Equal((3, 4, 5000), (GlobalStats.originalRank.rank, GlobalStats.originalRank.subrank, GlobalStats.globalGold));
    }

    [Fact]
    public void GoldChangedBehindItsCheckValueMarksTheGameCheatedAndCustomSoNothingIsSaved()
    {
        GlobalStats.globalGold = 300;
        // With gold at 300, three frames of the checker find nothing wrong.
        Scene.Add<CheatCheckerBehavior>("CheatChecker");
        PlayerLoop.Step(3);
        Assert.False(CheatCheckerBehavior.cheatedOrCustomGame);

        // Reflection sets the private globalGoldActual to 90000 while globalGold still reads 300.
        // One frame later the checker marks the game both cheated and custom.
        typeof(GlobalStats).GetField("globalGoldActual", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 90000);
        PlayerLoop.Step();
        Assert.True(CheatCheckerBehavior.cheated);
        Assert.True(GameSessionOptions.customGameStatic);
        // With the last load marked as successful, neither SaveStatData nor SaveItemData may
        // create the player's save folder.
        GlobalStats.mostRecentLoadSucceeded = true;
        GlobalStats.SaveStatData();
        PublicItemVariables.SaveItemData(false);
        Assert.False(Directory.Exists(Path.Combine(DataFolder, SteamUser.GetSteamID().ToString())));
    }

    [Fact]
    public void EndOfRunScreenCountsTheExperienceAndCommitsTheNewRank()
    {
        // Loading with no files gives the starting subrank 1 that the run's XP is counted from.
        GlobalStats.LoadStatData();
        XPHandler xp = FinishedRun(2000f);
        xp.AddRecruitedCrewmate();
        // Two rank entries. Rank index 0 is shown as "Level 1: Deckhand": the level is one above
        // the index and the name comes from ranks[0].
        Scene.Add<RankHelper>("RankHelper").ranks = new[] { new RankStorage { rankName = "Deckhand" }, new RankStorage { rankName = "Bosun" } };
        // Every link the canvas uses is filled with a fresh object. The bar and the depth tracker
        // take the RectTransform that each Text's GameObject carries, and lerp speeds of 10 let
        // the animation finish within the 200 frames stepped below.
        LevelCanvasBehavior level = Scene.Add<LevelCanvasBehavior>("LevelCanvas");
        (level.rankText, level.subrankText, level.depthText, level.levelUpBannerSubrankText) = (Scene.Add<Text>("Rank"), Scene.Add<Text>("Subrank"), Scene.Add<Text>("Depth"), Scene.Add<Text>("BannerSubrank"));
        (level.rankImage, level.levelUpBannerRankImage) = (Scene.Add<Image>("RankImage"), Scene.Add<Image>("BannerRankImage"));
        (level.levelBarFill, level.levelDepthTracker) = ((RectTransform)Scene.Add<Text>("XPBar").transform, (RectTransform)Scene.Add<Text>("DepthTracker").transform);
        (level.giftAnim, level.confettiAnim, level.myAnimator) = (Scene.Add<Animator>("Gift"), Scene.Add<Animator>("Confetti"), level.gameObject.AddComponent<Animator>());
        (level.xpBarFill, level.xpBarTone, level.levelUpSting) = (Scene.Add<AudioSource>("Fill"), Scene.Add<AudioSource>("Tone"), Scene.Add<AudioSource>("Sting"));
        level.xpJustification = Scene.Add<FadeBetweenText>("XPJustification");
        level.xpJustification.myText = Scene.Add<Text>("XPLines");
        (level.levelBarLerpSpeed, level.levelDepthLerpSpeed) = (10f, 10f);
        PlayerLoop.Step();

        // gameOverFired is set before StartAnimations, which shows the rank name and the run's
        // depth of 2000 as "2000 Fathoms" straight away.
        NetworkManagerBehavior.gameOverFired = true;
        level.StartAnimations();
        Assert.Equal("Level 1: Deckhand", level.rankText.text);
        Assert.Equal("2000 Fathoms", level.depthText.text);
        // After 200 frames the justification text lists the recruiting and looping bonuses on
        // CRLF-separated lines, and subrank 2 shows as II on both the canvas and the level-up
        // banner.
        PlayerLoop.Step(200);
        Assert.Equal("+100 Recruiting Bonus\r\n+0 Looping Bonus", level.xpJustification.myText.text);
        Assert.Equal("II", level.subrankText.text);
        Assert.Equal("II", level.levelUpBannerSubrankText.text);
        // Only OnUIAnimationsOver commits the new rank to originalRank and hides the canvas.
        level.OnUIAnimationsOver();
        Assert.Equal((0, 2), (GlobalStats.originalRank.rank, GlobalStats.originalRank.subrank));
        Assert.False(level.gameObject.activeSelf);
    }

    /// <summary>
    /// Builds a window for the Crevette and Requin boards. Its rows are copies of an entry prefab
    /// carrying a Text, placed under a Content object, and one frame is stepped before the window
    /// is returned.
    /// </summary>
    private static LeaderboardWindowBehavior LeaderboardWindow()
    {
        LeaderboardWindowBehavior window = Scene.Add<LeaderboardWindowBehavior>("LeaderBoardWindow");
        window.vesselText = Scene.Add<Text>("VesselText");
        window.vesselNames = new[] { "Crevette", "Requin" };
        window.leaderboardEntryPrefab = PlayerLoop.CreatePrefab("Entry", typeof(Text), typeof(LeaderBoardEntryBehavior));
        window.leaderboardContentParent = new GameObject("Content");
        PlayerLoop.Step();
        return window;
    }

    private static string[] Rows(LeaderboardWindowBehavior window)
    {
        // Collects the texts under the content parent in hierarchy order, which the tests read as
        // rank order. GetComponentsInChildren skips inactive objects.
        return window.leaderboardContentParent.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
    }

    private static LoadoutItemButtonBehavior ItemButton(ItemType item, LoadoutPopoutPanelBehavior popup)
    {
        // A button object with an Image and a Button, whose LoadoutItemButtonBehavior names its
        // item and the popup that receives the selection.
        GameObject go = new GameObject(item + "Button", typeof(Image), typeof(Button));
        LoadoutItemButtonBehavior button = go.AddComponent<LoadoutItemButtonBehavior>();
        button.myItem = item;
        button.myPopoutPanelBehavior = popup;
        return button;
    }

    // The player as its prefab holds it: the body parts the costume dresses, the name above the head, the pet's place.
    private static GameObject PlayerPrefab()
    {
        GameObject player = PlayerLoop.CreatePrefab("obj_player", typeof(NetworkIdentity), typeof(PlayerNetworking), typeof(PlayerStats));
        player.tag = "Player";
        // Parents are listed before their children. Part adds the component only to the last
        // segment it creates and reuses existing objects, so a child listed first would leave its
        // parent as a bare object without a SpriteRenderer.
        foreach (string path in new[] { "obj_UpperBody/obj_Head", "obj_UpperBody/obj_Head/obj_Nose", "obj_UpperBody/obj_Head/obj_FaceHair",
            "obj_UpperBody/obj_Head/obj_Mouth", "obj_UpperBody/obj_Head/obj_Hair", "obj_UpperBody/obj_Head/obj_Hat", "obj_UpperBody/obj_Torso",
            "obj_UpperBody/obj_Torso/obj_Shirt", "obj_UpperBody/obj_ArmRight", "obj_UpperBody/obj_ArmRight/obj_SleeveRight", "obj_UpperBody/obj_ArmLeft",
            "obj_UpperBody/obj_ArmLeft/obj_SleeveLeft", "obj_LegRight", "obj_LegRight/obj_PantsRight", "obj_LegLeft", "obj_LegLeft/obj_PantsLeft" })
        {
            Part(player, "Renderers/" + path, typeof(SpriteRenderer));
        }
        Part(player, "WorldCanvas/PlayerName", typeof(Text));
        Part(player, "PetPoint", typeof(PetPoint));
        PlayerNetworking networking = player.GetComponent<PlayerNetworking>();
        // PlayerNetworking is given its two prefab references, each carrying a NetworkIdentity.
        networking.GameSessionOptionsPrefab = PlayerLoop.CreatePrefab("GameSessionOptions", typeof(NetworkIdentity));
        networking.LoaderPrefab = PlayerLoop.CreatePrefab("Loader", typeof(NetworkIdentity));
        return player;
    }

    private static void Part(GameObject root, string path, System.Type component)
    {
        // Walks the path one segment at a time from root, reusing a child of that name when one
        // exists and creating it otherwise. Only a newly created final segment gets the component:
        // for "CoinIcon/Price" with Text, CoinIcon is a bare object and Price holds the Text.
        Transform parent = root.transform;
        string[] names = path.Split('/');
        for (int i = 0; i < names.Length; i++)
        {
            Transform child = parent.Find(names[i]);
            if (child == null)
            {
                child = (i == names.Length - 1 ? PlayerLoop.CreatePrefab(names[i], component) : PlayerLoop.CreatePrefab(names[i])).transform;
                child.SetParent(parent);
            }
            parent = child;
        }
    }

    private static GameObject CatalogButton(PublicItemVariables.Items item, int cost, int unlockAtRank)
    {
        // A catalog button prefab with its item, price and unlock rank, plus the banner, name,
        // description and price children that the catalog fills in.
        GameObject button = PlayerLoop.CreatePrefab(item + "Button");
        CatalogItemButtonBehavior behavior = button.AddComponent<CatalogItemButtonBehavior>();
        behavior.itemIdentity = item;
        behavior.itemCost = cost;
        behavior.unlockAtRank = unlockAtRank;
        Part(button, "NewBanner", typeof(Image));
        Part(button, "ItemName", typeof(Text));
        Part(button, "ItemDescription", typeof(Text));
        Part(button, "CoinIcon/Price", typeof(Text));
        return button;
    }

    // A finished run: the depth the submarine travelled (its stats outlive the sunk submarine) and the XP handler counting the crew's deeds.
    private static XPHandler FinishedRun(float depthTraveled)
    {
        GameObject submarine = new GameObject("Submarine");
        // The object is deactivated before SubStats is added, so Unity runs none of that
        // component's Awake or frame callbacks, while GameControllerBehavior.subStats still
        // reaches it.
        submarine.SetActive(false);
        GameControllerBehavior.subStats = submarine.AddComponent<SubStats>();
        GameControllerBehavior.subStats.totalDepthTraveled = depthTraveled;
        return Scene.Add<XPHandler>("XPHandler");
    }

    private static NetworkManagerBehavior Host()
    {
        // Creates a network manager with NetworkDiscovery beside it, sets hasDisabled to false,
        // and calls AllEventsNull and then EnableAll. Hosting is started separately by the tests
        // that need it.
        GameObject go = new GameObject("NetworkManager");
        go.AddComponent<NetworkDiscovery>();
        NetworkManagerBehavior manager = go.AddComponent<NetworkManagerBehavior>();
        manager.hasDisabled = false;
        manager.AllEventsNull();
        manager.EnableAll();
        return manager;
    }
}
