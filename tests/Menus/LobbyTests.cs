/*
 * Runs the lobby in this process from a LAN host that is already set up, so each test starts from
 * a lobby its constructor reaches through the real menus. The constructor clears statics, builds
 * the prefabs the host spawns, registers the two scene builders and clicks through the play menu's
 * host flow. The builders set `playMenu`, `lobby` and `slots`, so these fields hold values only
 * after their scene has loaded and been stepped. Tests call slot, lobby and networking methods
 * directly and step the `PlayerLoop` so that updates and network messages can run. They check the
 * results through UI text, sprites, statics and `Debug.Lines`.
 */
using System.Collections.Generic;
using Steamworks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

// The online menu's lobby on a LAN host in this process: its player slots, bots, kicking, chat and the vessel choice.
public class LobbyTests : GameTest
{
    /// <summary>
    /// One array serves as the scene names, the descriptions and the sprite names, so the lobby's
    /// three parallel arrays match index for index. The vessel test relies on this order: 0 is
    /// Crevette, 2 is Requin, 3 and 4 are the purchasable ones and 5 is the DLC vessel.
    /// </summary>
    private static readonly string[] Vessels = { "Crevette_Interior", "Perle_Interior", "Requin_Interior", "Espadon_Interior", "Poubelle_Interior", "Atomique_Interior" };

    /// <summary>
    /// Given to the network manager, so hosting spawns the host's own player from this prefab.
    /// </summary>
    private readonly GameObject playerPrefab;

    /// <summary>
    /// Assigned to every slot in `BuildOnlineMenu`, which is why a test can swap one slot's prefab
    /// without affecting the others.
    /// </summary>
    private readonly GameObject botPrefab;

    /// <summary>
    /// Set by `BuildOnlineMenu` each time OnlineMenu loads, so it is null until the constructor's
    /// final steps have loaded that scene.
    /// </summary>
    private LobbyManagerBehavior lobby;

    /// <summary>
    /// Set by `BuildPlayMenu`, so reloading PlayMenu (as the no-name test does) points this at the
    /// fresh menu.
    /// </summary>
    private PlayMenuManagerBehavior playMenu;

    /// <summary>
    /// Filled in creation order, so `slots[i]` is the object named PlayerSlot i. Slot 0 is the
    /// host's own.
    /// </summary>
    private readonly List<PlayerSlot> slots = new List<PlayerSlot>();

    public LobbyTests()
    {
        // What an earlier game may have left in the statics.
        NetworkManagerBehavior.LANGame = false;
        NetworkManagerBehavior.isLANHost = false;
        NetworkManagerBehavior.onlineGame = false;
        NetworkManagerBehavior.LANLobbyName = null;
        NetworkManagerBehavior.privateIP = null;
        NetworkManagerBehavior.crewMembers.Clear();
        NetworkManagerBehavior.allPlayersInGame.Clear();
        NetworkManagerBehavior.firedOnGameEndEvent = false;
        NetworkManagerBehavior.gameOverFired = false;
        // Starts at one player, the host alone. This matches the single player the host test
        // expects in the broadcast.
        NetworkManagerBehavior.numSteamPlayers = 1;
        GlobalStats.applicationIsQuitting = false;
        ChatBoxSwitch.ClearAllStatics();
        LobbyManagerBehavior.ClearAllStatics();
        OnlineMenuBehavior.ClearAllStatics();
        SubmarineInteriorLoaderBehavior.selectedSubmarineScene = null;

        // The player prefab carries the networking, identification and crew components that the
        // lobby and chat code fetch from the local player.
        playerPrefab = PlayerLoop.CreatePrefab("Player", typeof(NetworkIdentity), typeof(PlayerNetworking), typeof(PlayerIdentification), typeof(CrewMember));
        new GameObject("Renderers").transform.SetParent(playerPrefab.transform);
        PlayerNetworking networking = playerPrefab.GetComponent<PlayerNetworking>();
        // These four prefabs are the objects `PlayerNetworking` spawns for the session: the
        // interior loader, the session options, and the in-game and lobby chat messages.
        networking.LoaderPrefab = PlayerLoop.CreatePrefab("SubmarineInteriorLoader", typeof(NetworkIdentity), typeof(SubmarineInteriorLoaderBehavior));
        networking.GameSessionOptionsPrefab = PlayerLoop.CreatePrefab("GameSessionOptions", typeof(NetworkIdentity), typeof(GameSessionOptions));
        networking.messagePrefab = PlayerLoop.CreatePrefab("ChatMessage", typeof(ChatMessageDelete));
        // The in-game chat test counts steps against this lifetime: the message still exists after
        // 95 steps and is gone after 105.
        networking.messagePrefab.GetComponent<ChatMessageDelete>().timeBeforeDelete = 2f;
        // The chat test reads the censored message from this child `Text`.
        new GameObject("Text", typeof(Text)).transform.SetParent(networking.messagePrefab.transform);
        networking.lobbyMessagePrefab = PlayerLoop.CreatePrefab("LobbyMessage", typeof(NetworkIdentity), typeof(Text), typeof(TextNetworking));
        botPrefab = PlayerLoop.CreatePrefab("CrewBot", typeof(NetworkIdentity), typeof(CrewMember), typeof(NPC_ModuleController), typeof(NPC_Module_AI));
        // Marks every object spawned from this prefab as a bot on its `CrewMember`.
        botPrefab.GetComponent<CrewMember>().isBot = true;

        // The persistent network manager that the main menu made; then the player names a LAN game in the play menu, picks the network interface and hosts it.
        NetworkManagerBehavior manager = new GameObject("obj_NetworkManager", typeof(SteamManager), typeof(NetworkDiscovery)).AddComponent<NetworkManagerBehavior>();
        manager.playerPrefab = playerPrefab;
        manager.hasDisabled = false;
        // Registered before loading, so `LoadScene` can build each scene and fill this class's
        // fields; OnlineMenu is loaded later by the hosting flow itself.
        PlayerLoop.RegisterScene("PlayMenu", BuildPlayMenu);
        PlayerLoop.RegisterScene("OnlineMenu", BuildOnlineMenu);
        PlayerLoop.LoadScene("PlayMenu");
        // One step lets the new scene's components start before any buttons are pressed.
        PlayerLoop.Step();
        playMenu.HostButton();
        // The name must be filled in before `HostLAN`, which refuses to host an unnamed game, as
        // the no-name test shows.
        GameObject.Find("HostLanLobbyNameField").GetComponent<InputField>().text = "Deep Crew";
        playMenu.HostLAN();
        playMenu.ConfirmedNetworkInterface();
        // The 90 steps give the host time to start the server, load OnlineMenu (which runs
        // `BuildOnlineMenu`) and spawn its player. Every test assumes all of this has happened.
        PlayerLoop.Step(90);
    }

    // The PlayMenu scene as its file holds it.
    private void BuildPlayMenu()
    {
        playMenu = Scene.Add<PlayMenuManagerBehavior>("PlayMenuCanvas");
        playMenu.curtainSound = playMenu.gameObject.AddComponent<AudioSource>();
        Scene.Add<Animator>("Curtains");
        foreach (string panel in new[] { "Join-OpenPanel", "Host-OpenPanel", "HostONLINEButton", "HostONLINEPasswordButton" })
        {
            new GameObject(panel);
        }
        // `GameObject.Find` sees only active objects, so the no-name test's null check means this
        // picker is still hidden after a refused `HostLAN`.
        Scene.Add<Dropdown>("NetworkInterfaceDropdown", new GameObject("PickNetworkInterface").transform);
        foreach (string field in new[] { "HostLanLobbyNameField", "HostLobbyNameField", "HostLobbyPasswordField" })
        {
            Scene.Add<InputField>(field);
        }
        Scene.Add<Toggle>("PasswordCheckbox");
    }

    // The OnlineMenu scene as its file would hold it.
    private void BuildOnlineMenu()
    {
        Scene.Add<Animator>("Curtains");
        // Lobby chat lines are placed under this object; the chat test reads its child texts.
        GameObject chatField = new GameObject("ChatField");
        Scene.Add<InputField>("ChatInputField");
        // The host test expects this button to be interactable for the host, since the host is the
        // one who picks the vessel.
        Scene.Add<Image>("VesselPanel").gameObject.AddComponent<Button>();
        Scene.Add<Button>("VesselRightButton");
        Scene.Add<Button>("VesselLeftButton");
        Scene.Add<Text>("VesselDescription");
        // The vessel test reads the chosen vessel's display name from this placeholder, for
        // example "The Atomique".
        Scene.Add<Text>("Placeholder", new GameObject("VesselNameInput").transform);
        Scene.Add<Text>("Label", Scene.Add<Button>("StartButton").transform);
        Scene.Add<Button>("LobbyBackButton");
        new GameObject("CustomOptionsPanel");
        // The kick test expects this popup to be findable only between the kick button and the
        // confirmation, so the menu shows it and hides it again.
        new GameObject("KickPlayerConfirmPopup");
        Scene.Add<Toggle>("LockGameToggle");
        new GameObject("SetPasswordPopup");
        // Bots spawn at this position; one test destroys it to check that adding a bot is refused
        // without it.
        new GameObject("NetworkStartPosition", typeof(NetworkStartPosition));

        lobby = Scene.Add<LobbyManagerBehavior>("LobbyMenuCanvas");
        lobby.steamInviteButton = Scene.Add<Button>("InviteButton");
        lobby.kickPlayerConfirmationText = Scene.Add<Text>("KickText");
        lobby.scenesForVessels = Vessels;
        lobby.descriptionsForVessels = Vessels;
        // Sprites are named after the vessel names.
        lobby.spritesForVessels = System.Array.ConvertAll(Vessels, Scene.Sprite);
        Transform panel = new GameObject("LobbyMenuPanel").transform;
        panel.SetParent(lobby.transform);
        // Four player slots, the first of which the host fills when hosting starts.
        for (int i = 0; i < 4; i++)
        {
            PlayerSlot slot = Scene.Add<Image>("PlayerSlot" + i, panel).gameObject.AddComponent<PlayerSlot>();
            slot.botButton = Scene.Add<Button>("BotButton", slot.transform);
            slot.undoButton = Scene.Add<Button>("UndoButton", slot.transform);
            slot.kickButton = Scene.Add<Button>("KickButton", slot.transform);
            slot.muteButton = Scene.Add<Toggle>("MuteButton", slot.transform);
            slot.playerText = Scene.Add<Text>("Name", slot.transform);
            slot.myBotTypeButton = Scene.Add<Image>("BotType", slot.transform).gameObject;
            slot.myBotTypePanel = new GameObject("BotTypePanel");
            // Order matters: the host test expects slot 0 to show the "human" sprite, and an empty
            // slot shows "empty".
            slot.slotSprites = new[] { Scene.Sprite("human"), Scene.Sprite("bot"), Scene.Sprite("empty") };
            // `BotType2` picks index 1, "sword", along with the pirate sword item, so bot types
            // map to this array in order starting from index 0.
            slot.botTypeSprites = new[] { Scene.Sprite("wrench"), Scene.Sprite("sword"), Scene.Sprite("kit"), Scene.Sprite("book"), Scene.Sprite("phonograph") };
            slot.botPrefab = botPrefab;
            slots.Add(slot);
        }
        new GameObject("OnlineMenu", typeof(OnlineMenuBehavior));
        new GameObject("PlayerListings", typeof(NetworkIdentity), typeof(PlayerListingsHandler));
    }

    /// <summary>
    /// After hosting, slot 0 shows the host's Steam name and slot 1 is an open slot whose bot
    /// button can be used. The broadcast follows the layout that the LAN join test feeds in:
    /// address, IPv6 address, name, player count, scene and vessel.
    /// </summary>
    [Fact]
    public void HostingOnLanFillsTheFirstSlotWithTheHostAndBroadcastsTheLobby()
    {
        Assert.True(NetworkServer.active);
        Assert.True(NetworkManagerBehavior.myPlayerNetworking.isServer);
        Assert.Equal(SteamFriends.GetPersonaName(), slots[0].playerText.text);
        Assert.Equal("human", slots[0].GetComponent<Image>().sprite.name);
        Assert.Equal("Player Slot", slots[1].playerText.text);
        Assert.True(slots[1].botButton.interactable);
        Assert.True(NetworkManagerBehavior.allLobbyPlayersReady);
        Assert.True(GameObject.Find("VesselPanel").GetComponent<Button>().interactable);

        NetworkDiscovery discovery = NetworkManager.singleton.GetComponent<NetworkDiscovery>();
        Assert.True(discovery.isServer);
        Assert.Contains("|Deep Crew|1|OnlineMenu|", discovery.broadcastData);
    }

    /// <summary>
    /// Reloading PlayMenu gives an empty name field, so `HostLAN` posts its refusal message and
    /// never opens the network interface picker.
    /// </summary>
    [Fact]
    public void ThePlayMenuHostsNoLanGameWithoutAName()
    {
        PlayerLoop.LoadScene("PlayMenu");
        PlayerLoop.Step();
        playMenu.HostButton();
        playMenu.HostLAN();

        Assert.Equal("You have to name your game!", TechLogCanvasBehavior.displayString);
        Assert.Null(GameObject.Find("PickNetworkInterface"));
    }

    /// <summary>
    /// `BotType2` writes the item to the bot's blackboard at once, so it can be checked before
    /// stepping. The AI module copies it to `myItem` only on the next step. The check `bot == null`
    /// uses Unity's overloaded equality, which is true once the object has been destroyed.
    /// </summary>
    [Fact]
    public void TheHostAddsABotToAnEmptySlotArmsItAndTakesItOutAgain()
    {
        slots[1].AddBotToGame();
        PlayerLoop.Step();
        GameObject bot = slots[1].myPlayer;

        Assert.Contains(bot, NetworkManagerBehavior.crewMembers);
        Assert.Equal("Crew Bot", slots[1].playerText.text);
        Assert.True(slots[1].undoButton.gameObject.activeSelf);
        Assert.False(slots[1].botButton.gameObject.activeSelf);
        slots[1].BotType2();
        bot.GetComponent<NPC_ModuleController>().blackboard.GetValue("item", out int item);
        Assert.Equal(ItemType.pirateSword, (ItemType)item);
        Assert.Equal("sword", slots[1].myBotTypeButton.GetComponent<Image>().sprite.name);
        PlayerLoop.Step();
        Assert.Equal(ItemType.pirateSword, bot.GetComponent<NPC_Module_AI>().myItem);

        slots[1].RemoveBotFromGame();
        PlayerLoop.Step();
        Assert.True(bot == null);
        Assert.Equal("Player Slot", slots[1].playerText.text);
        Assert.DoesNotContain(Debug.Lines, l => l.StartsWith("Exception"));
    }

    /// <summary>
    /// Two refusals in a row. A prefab without `CrewMember` only logs a message. With the start
    /// position gone, slot 2 logs and falls back to "Player Slot". `crewMembers` then holds a
    /// single entry, the host, so neither bot was added.
    /// </summary>
    [Fact]
    public void ABotNeedsACrewMemberPrefabAndAStartPosition()
    {
        slots[1].botPrefab = PlayerLoop.CreatePrefab("NotABot", typeof(NetworkIdentity));
        slots[1].AddBotToGame();
        Assert.Contains(Debug.Lines, l => l.Contains("did not carry a CrewMember component"));

        // `DestroyImmediate` is used so the start position is gone before `AddBotToGame` looks for
        // it.
        Object.DestroyImmediate(Object.FindObjectOfType<NetworkStartPosition>().gameObject);
        slots[2].AddBotToGame();
        PlayerLoop.Step();
        Assert.Contains(Debug.Lines, l => l.Contains("no NetworkStartPosition could be found"));
        Assert.Single(NetworkManagerBehavior.crewMembers);
        Assert.Equal("Player Slot", slots[2].playerText.text);
    }

    /// <summary>
    /// Kicking a bot first asks for confirmation, naming the bot. Only the lobby's confirmation
    /// removes it, and it also hides the popup.
    /// </summary>
    [Fact]
    public void KickingABotFromItsSlotAsksFirstThenRemovesIt()
    {
        slots[2].AddBotToGame();
        PlayerLoop.Step();
        GameObject bot = slots[2].myPlayer;

        slots[2].KickButton();
        Assert.True(GameObject.Find("KickPlayerConfirmPopup") != null);
        Assert.Equal("Are you sure you want to kick Crew Bot?", lobby.kickPlayerConfirmationText.text);
        lobby.KickPlayer();
        PlayerLoop.Step();

        Assert.True(bot == null);
        Assert.Null(GameObject.Find("KickPlayerConfirmPopup"));
        Assert.Equal("Player Slot", slots[2].playerText.text);
    }

    /// <summary>
    /// Two `EnterInput` calls produce exactly one chat line, so a repeated Enter does not post the
    /// same text twice. The line reads "&lt;Steam name&gt;: &lt;text&gt;", and the input field ends
    /// up empty.
    /// </summary>
    [Fact]
    public void LobbyChatPostsTheSteamNameAndMessageIntoTheChatField()
    {
        InputField input = GameObject.Find("ChatInputField").GetComponent<InputField>();
        input.text = "all aboard";
        lobby.EnterInput();
        lobby.EnterInput();
        PlayerLoop.Step();

        Text[] messages = GameObject.Find("ChatField").GetComponentsInChildren<Text>();
        Assert.Equal(new[] { SteamFriends.GetPersonaName() + ": all aboard" }, System.Array.ConvertAll(messages, m => m.text));
        Assert.Equal(string.Empty, input.text);
    }

    /// <summary>
    /// With vessels 3 and 4 unpurchased, going forward from 0 gives 1, then 2 (Requin). The next
    /// step skips 3, 4 and the uninstalled DLC vessel 5, and wraps to 0, which the interior loader
    /// syncs after a step. Once the DLC is installed, going back from 0 wraps to 5. With the DLC
    /// removed again, random picks stay within 0–2.
    /// </summary>
    [Fact]
    public void VesselChoiceSkipsLockedVesselsAndTheDlcVesselUntilItIsOwned()
    {
        PublicItemVariables.SetPurchased(PublicItemVariables.Items.espadon, false);
        PublicItemVariables.SetPurchased(PublicItemVariables.Items.poubelle, false);
        lobby.VesselNext();
        lobby.VesselNext();
        Assert.Equal("Requin_Interior", SubmarineInteriorLoaderBehavior.selectedSubmarineScene);
        lobby.VesselNext();
        PlayerLoop.Step();
        Assert.Equal(0, LobbyManagerBehavior.selectedVesselIndex);
        Assert.Equal(0, SubmarineInteriorLoaderBehavior.singleton.currentSubIndex);
        Assert.Equal("Crevette_Interior", SubmarineInteriorLoaderBehavior.singleton.HostSubSceneSynced);

        SteamApps.SetDlcInstalledForTest(new AppId_t(1534780), true);
        lobby.VesselPrevious();
        PlayerLoop.Step();
        Assert.Equal("Atomique_Interior", SubmarineInteriorLoaderBehavior.singleton.HostSubSceneSynced);
        Assert.Equal("The Atomique", GameObject.Find("Placeholder").GetComponent<Text>().text);

        SteamApps.SetDlcInstalledForTest(new AppId_t(1534780), false);
        for (int i = 0; i < 30; i++)
        {
            lobby.VesselRandomize();
            Assert.InRange(LobbyManagerBehavior.selectedVesselIndex, 0, 2);
        }
    }

    [Fact]
    public void InGameChatOpensOnReturnAndItsCensoredMessagesFadeAfterTheirTime()
    {
        // An empty slur list and a single swear word keep the expected censored text easy to
        // predict.
        Censor censor = Scene.Add<Censor>("Censor");
        censor.racialSlurs = new List<string>();
        censor.swearWords = new List<string> { "darn" };
        ChatBoxSwitch chat = Scene.Add<ChatBoxSwitch>("ChatBox");
        chat.chatInputField = Scene.Add<InputField>("ChatBoxInput");
        // After one step the chat input is hidden; Return opens it and Escape closes it again.
        PlayerLoop.Step();
        Assert.False(chat.chatInputField.gameObject.activeSelf);
        Input.Press(KeyCode.Return);
        PlayerLoop.Step();
        Input.Release(KeyCode.Return);
        Assert.True(ChatBoxSwitch.isChatting && chat.chatInputField.gameObject.activeSelf);
        Input.Press(KeyCode.Escape);
        PlayerLoop.Step();
        Input.Release(KeyCode.Escape);
        Assert.False(ChatBoxSwitch.isChatting || chat.chatInputField.gameObject.activeSelf);

        Censor.allowSwearWords = false;
        // With swearing disallowed, "darn it" comes back as "**** it ": one star per letter of the
        // listed word, and a trailing space after the rebuilt words.
        NetworkManagerBehavior.myPlayerNetworking.CmdCreateMessage("darn it", 0, 1);
        ChatMessageDelete message = Object.FindObjectOfType<ChatMessageDelete>();
        Assert.Equal("**** it ", message.GetComponentInChildren<Text>().text);
        PlayerLoop.Step(95);
        Assert.True(message != null);
        PlayerLoop.Step(10);
        Assert.True(message == null);
    }

    /// <summary>
    /// The host's own kick button is disabled. When the host receives the brig request with a
    /// reason, that reason appears in the tech log. It is still in OnlineMenu after 90 steps and
    /// back in PlayMenu by 120, with the server stopped and the network manager destroyed.
    /// </summary>
    [Fact]
    public void AKickedPlayerCannotKickItselfSeesTheReasonAndReturnsToThePlayMenu()
    {
        KickButtonBehavior ownRow = Scene.Add<KickButtonBehavior>("KickRow");
        ownRow.myButton = Scene.Add<Button>("KickRowButton");
        ownRow.myPlayer = NetworkManagerBehavior.myLocalPlayer;
        PlayerLoop.Step();
        Assert.False(ownRow.myButton.interactable);

        NetworkManagerBehavior.myPlayerNetworking.CallRpcRequestPlayerToBrig(NetworkManagerBehavior.myLocalPlayer, 1f, true, "Kicked: Host has removed you from game");
        Assert.Equal("Kicked: Host has removed you from game", TechLogCanvasBehavior.displayString);
        PlayerLoop.Step(90);
        Assert.Equal("OnlineMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        PlayerLoop.Step(30);

        Assert.Equal("PlayMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.False(NetworkServer.active);
        Assert.True(NetworkManager.singleton == null);
    }
}
