/*
 * Loads a MainMenu scene after a `SteamManager` has had one step to start, having reset the option
 * and join statics so each test begins from defaults. The scene builder wires each option control
 * to the menu's handler, as the scene file does, so setting a control saves the option. The option
 * test then resets the statics and reloads, which proves the values come back from the saved
 * options file. The Discord tests read the private static client by reflection to get the join
 * secret. They feed `DiscordBehavior.Join` and `CheckIPEncrypted` secrets made with each of the
 * two `Cryptography` methods.
 */
using System.Reflection;
using DiscordRPC;
using Elronex.Cryptography;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

// The main menu: its option toggles kept in the options file, its windows, and the secrets that Steam and Discord hand on for joining.
public class MainMenuTests : GameTest
{
    /// <summary>
    /// The window test expects every one of these to be hidden after the menu loads, so the menu
    /// deactivates them on start.
    /// </summary>
    private static readonly string[] Windows = { "ExitPrompt", "OptionsWindow", "VideoOptionsWindow", "AudioOptionsWindow", "TechnicalOptionsWindow", "AccessibilityOptionsWindow", "ControlOptionsWindow", "ExtrasWindow", "CreditsWindow", "LeaderBoardWindow", "HelpWindow", "GamepadControlWindow", "ControlsWindow" };

    private MainMenuManagerBehavior menu;

    /// <summary>
    /// `mySlider` is never assigned here, yet the tests use it, so the behavior takes it from the
    /// `Slider` on its own object.
    /// </summary>
    private QualitySliderBehavior quality;

    public MainMenuTests()
    {
        OptionsData.toolTips = true;
        OptionsData.censorSwearing = false;
        OptionsData.arachnophobiaMode = false;
        OptionsData.relayRegionInt = 0;
        OptionsData.saveQualityLevel = 0;
        DiscordBehavior.attemptingToJoin = false;
        TeldavikSteamLobbyAttempt.lobbyName = null;
        NetworkManagerBehavior.onlineGame = false;
        PlayerLoop.RegisterScene("MainMenu", BuildMainMenu);
        // Made outside the scene and stepped once, so Steam is running before the menu loads.
        new GameObject("SteamManager").AddComponent<SteamManager>();
        PlayerLoop.Step();
        PlayerLoop.LoadScene("MainMenu");
        PlayerLoop.Step();
    }

    // The scene file's part that the menu reads: named windows, help pages, option toggles wired to the menu's handlers, the quality slider.
    private void BuildMainMenu()
    {
        foreach (string window in Windows)
        {
            new GameObject(window);
        }
        new GameObject("AccessCode", typeof(InputField)).transform.SetParent(GameObject.Find("ExtrasWindow").transform);
        new GameObject("Curtains", typeof(Animator));
        menu = Scene.Add<MainMenuManagerBehavior>("MainMenuManager");
        menu.helpPage1 = new GameObject("Help1");
        menu.helpPage2 = new GameObject("Help2");
        menu.helpPage3 = new GameObject("Help3");
        menu.helpPage4 = new GameObject("Help4");
        menu.helpPage5 = new GameObject("Help5");
        menu.helpPage6 = new GameObject("Help6");
        menu.helpPage7 = new GameObject("Help7");
        menu.helpPage8 = new GameObject("Help8");
        menu.buriedTreasureButton = new GameObject("BuriedTreasure");
        menu.screenToggle = Scene.Add<Toggle>("ScreenToggle");
        menu.fullScreenToggle = Scene.Add<Toggle>("FullScreenToggle");
        menu.tipsToggle = Scene.Add<Toggle>("TipsToggle");
        // Listeners are wired here, so setting `isOn` in a test calls the menu's handler, which
        // updates and saves the option.
        menu.tipsToggle.onValueChanged.AddListener(menu.ToggleTips);
        menu.forceRelaysToggle = Scene.Add<Toggle>("ForceRelaysToggle");
        menu.forceRelaysToggle.onValueChanged.AddListener(menu.ToggleForceRelays);
        menu.enableLegacyUIToggle = Scene.Add<Toggle>("LegacyUIToggle");
        menu.enableLegacyUIToggle.onValueChanged.AddListener(menu.ToggleLegacyUI);
        menu.censorSwearingToggle = Scene.Add<Toggle>("CensorToggle");
        menu.censorSwearingToggle.onValueChanged.AddListener(menu.ToggleCensorSwearing);
        menu.chatBackgroundToggle = Scene.Add<Toggle>("ChatBackgroundToggle");
        menu.chatBackgroundToggle.onValueChanged.AddListener(menu.ToggleChatBackground);
        menu.arachnophobiaToggle = Scene.Add<Toggle>("ArachnophobiaToggle");
        menu.arachnophobiaToggle.onValueChanged.AddListener(menu.ToggleArachnophobia);
        menu.relayRegionDropdown = Scene.Add<Dropdown>("RelayRegionDropdown");
        // Three regions, so 2 ("Asia") is the highest valid dropdown value.
        menu.relayRegionDropdown.options.AddRange(new[] { new Dropdown.OptionData("US"), new Dropdown.OptionData("EU"), new Dropdown.OptionData("Asia") });
        menu.relayRegionDropdown.onValueChanged.AddListener(menu.ChangeRelayRegion);
        quality = Scene.Add<Slider>("QualitySlider").gameObject.AddComponent<QualitySliderBehavior>();
        quality.myText = Scene.Add<Text>("QualityText");
    }

    /// <summary>
    /// The slider at its top value 1.0 is shifted and saved as quality level 5, which shows as
    /// "Quality: Maximum". Turning swear censoring on also clears `Censor.allowSwearWords`, which
    /// is checked after the reload.
    /// </summary>
    [Fact]
    public void OptionTogglesAreSavedWithTheQualityAndComeBackOnTheNextStart()
    {
        menu.tipsToggle.isOn = false;
        menu.censorSwearingToggle.isOn = true;
        menu.arachnophobiaToggle.isOn = true;
        menu.relayRegionDropdown.value = 2;
        quality.mySlider.value = 1f;
        quality.SliderShift();
        quality.SaveValue();

        OptionsData.toolTips = true;
        OptionsData.censorSwearing = false;
        OptionsData.arachnophobiaMode = false;
        OptionsData.relayRegionInt = 0;
        OptionsData.saveQualityLevel = 0;
        // The statics were just reset to defaults, so anything still set after this reload must
        // come from the saved options.
        PlayerLoop.LoadScene("MainMenu");
        PlayerLoop.Step();

        Assert.False(menu.tipsToggle.isOn);
        Assert.True(menu.censorSwearingToggle.isOn);
        Assert.False(Censor.allowSwearWords);
        Assert.True(menu.arachnophobiaToggle.isOn);
        Assert.Equal(2, menu.relayRegionDropdown.value);
        Assert.Equal(5, OptionsData.saveQualityLevel);
        Assert.Equal("Quality: Maximum", quality.myText.text);
    }

    /// <summary>
    /// Escape opens the options window only after a press-step-release-step cycle. The help pages
    /// wrap around: from page 1, going back shows page 8, and going forward twice from there gives
    /// 1 and then 2.
    /// </summary>
    [Fact]
    public void WindowsStartClosedAndOpenAndCloseFromTheirButtons()
    {
        Assert.All(Windows, w => Assert.Null(GameObject.Find(w)));

        menu.OptionsButton();
        menu.AccessibilityOptionsButton();
        Assert.NotNull(GameObject.Find("AccessibilityOptionsWindow"));
        menu.AccessibilityOptionsCloseButton();
        menu.OptionsCloseButton();
        Assert.Null(GameObject.Find("OptionsWindow"));

        Input.Press(KeyCode.Escape);
        PlayerLoop.Step();
        Input.Release(KeyCode.Escape);
        PlayerLoop.Step();
        Assert.NotNull(GameObject.Find("OptionsWindow"));

        menu.HowToPopUp();
        menu.HowToPrevious();
        Assert.True(menu.helpPage8.activeSelf);
        menu.HowToNext();
        menu.HowToNext();
        Assert.True(menu.helpPage2.activeSelf);
        Assert.False(menu.helpPage1.activeSelf || menu.helpPage8.activeSelf);
    }

    /// <summary>
    /// A Steam host with the password "swordfish" publishes a Discord join secret of two
    /// '|'-separated parts once a vessel is chosen. `Join` recovers both the lobby id and the
    /// password from it, overwriting the "Nil" set just before. A secret holding only the
    /// Rijndael-encrypted lobby id yields an empty password.
    /// </summary>
    [Fact]
    public void TheSteamHostsDiscordSecretJoinsItsLobbyWithItsPassword()
    {
        NetworkManagerBehavior.onlineGame = true;
        NetworkManagerBehavior.isLANHost = true;
        NetworkManagerBehavior.LANGame = false;
        NetworkManagerBehavior.plainTextLobbyPassForCheck = "swordfish";
        TeldavikSteamLobbyAttempt.lobbyName = "Deep Crew";
        DiscordBehavior.hostingSecret = string.Empty;
        PlayerLoop.RegisterScene("OnlineMenu", () =>
        {
            new GameObject("obj_NetworkManager", typeof(NetworkManagerBehavior), typeof(UnityEngine.Networking.NetworkDiscovery)).GetComponent<NetworkManagerBehavior>().autoCreatePlayer = false;
            Scene.Add<TeldavikSteamLobbyAttempt>("SteamLobbyManager");
            Scene.Add<DiscordUpdate>("DiscordUpdate");
        });
        SubmarineInteriorLoaderBehavior.selectedSubmarineScene = null;
        DiscordBehavior discord = Scene.Add<DiscordBehavior>("Discord");
        PlayerLoop.LoadScene("OnlineMenu");
        // Steps before and after choosing a vessel, so the presence holds a join secret by the
        // time the client is read.
        PlayerLoop.Step(5);
        SubmarineInteriorLoaderBehavior.selectedSubmarineScene = "Perle_Interior";
        PlayerLoop.Step();
        // The client is a private static field, so reflection is the only way to read the presence
        // it sent.
        DiscordRpcClient client = (DiscordRpcClient)typeof(DiscordBehavior).GetField("client", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        string joinSecret = client.CurrentPresence.Secrets.JoinSecret;
        Assert.Equal(2, joinSecret.Split('|').Length);
        NetworkManagerBehavior.plainTextLobbyPassForCheck = "Nil";
        ulong hostedLobby = TeldavikSteamLobbyAttempt.lobbyID;

        discord.Join(joinSecret);

        Assert.NotEqual(0UL, hostedLobby);
        Assert.Equal(hostedLobby, TeldavikSteamLobbyAttempt.selectedLobbySteamID.m_SteamID);
        Assert.Equal("swordfish", NetworkManagerBehavior.plainTextLobbyPassForCheck);
        Assert.True(DiscordBehavior.attemptingToJoin);

        discord.Join(Cryptography.EncryptRijndael(hostedLobby.ToString()));
        Assert.Equal(string.Empty, NetworkManagerBehavior.plainTextLobbyPassForCheck);
    }

    /// <summary>
    /// `Join` reads lobby ids only from Rijndael-encrypted secrets, logging "Could not read lobby
    /// id" for `Encrypt` output and leaving `attemptingToJoin` false. `CheckIPEncrypted` is the
    /// reverse: it accepts `Encrypt` output and rejects both Rijndael output and plain text.
    /// </summary>
    [Fact]
    public void ASecretMadeWithTheOtherKeyIsRejected()
    {
        DiscordBehavior discord = Scene.Add<DiscordBehavior>("Discord");
        TeldavikSteamLobbyAttempt lobbies = Scene.Add<TeldavikSteamLobbyAttempt>("SteamLobbyManager");
        PlayerLoop.Step();
        DiscordBehavior.attemptingToJoin = false;

        discord.Join(Cryptography.Encrypt("109775241058543776"));

        Assert.False(DiscordBehavior.attemptingToJoin);
        Assert.Contains(Debug.Lines, l => l.Contains("Could not read lobby id"));
        Assert.True(lobbies.CheckIPEncrypted(Cryptography.Encrypt("192.168.1.20")));
        Assert.False(lobbies.CheckIPEncrypted(Cryptography.EncryptRijndael("192.168.1.20")));
        Assert.False(lobbies.CheckIPEncrypted("192.168.1.20"));
    }
}
