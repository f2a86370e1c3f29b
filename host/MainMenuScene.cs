// The MainMenu scene as its scene file would hold it: the NetworkManager object, the main menu canvas with its windows,
// toggles, dropdown, curtains and help pages, and the menu's other scripts, linked as the scene links them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityStandIn;

public static class MainMenuScene
{
    /// <summary>
    /// Every object made by Add, keyed by its name. A later Add under a name already used replaces
    /// the entry, and prefabs made through PlayerLoop.CreatePrefab are not recorded here.
    /// </summary>
    private static readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();

    // An object of the scene by name, shown or hidden, else any active object of that name.
    public static GameObject Find(string name)
    {
        // An entry whose object now compares equal to null, as a destroyed Unity object does,
        // falls back to GameObject.Find, which in Unity searches only active objects.
        return built.TryGetValue(name, out GameObject go) && go != null ? go : GameObject.Find(name);
    }

    /// <summary>
    /// Program.StartGame registers this as the MainMenu builder, so it runs on each load of that
    /// scene. Order matters: the network manager comes first, then the event system, then the
    /// leaderboard window before the canvas it is moved under, then the canvas children, and last
    /// the toggles, dropdowns and sliders wired to their handlers.
    /// </summary>
    public static void Build()
    {
        built.Clear();
        BuildNetworkManager();
        Add("EventSystem", null, typeof(EventSystem));
        GameObject leaderBoard = BuildLeaderBoardWindow();
        GameObject canvas = Add("MainMenuCanvas", null, typeof(Canvas), typeof(AudioSource));
        // With worldPositionStays false, the window keeps its own local position, rotation and
        // scale under the canvas instead of being adjusted to hold its world placement.
        leaderBoard.transform.SetParent(canvas.transform, false);
        MainMenuManagerBehavior menu = canvas.AddComponent<MainMenuManagerBehavior>();
        menu.curtainSound = canvas.GetComponent<AudioSource>();
        Add("Curtains", canvas, typeof(Animator));
        Add("ExitPrompt", canvas);
        Add("OptionsWindow", canvas);
        GameObject video = Add("VideoOptionsWindow", canvas);
        GameObject audio = Add("AudioOptionsWindow", canvas);
        GameObject technical = Add("TechnicalOptionsWindow", canvas);
        GameObject accessibility = Add("AccessibilityOptionsWindow", canvas);
        Add("ControlOptionsWindow", canvas);
        // The inner Add creates ExtrasWindow under the canvas and returns it as the parent of
        // AccessCodeInput. A host line such as "AccessCodeInput type TEXT" writes into that
        // object's InputField.
        Add("AccessCodeInput", Add("ExtrasWindow", canvas), typeof(InputField));
        Add("CreditsWindow", canvas);
        GameObject help = Add("HelpWindow", canvas);
        Add("GamepadControlWindow", canvas);
        Add("ControlsWindow", canvas);
        // The help pages are children of HelpWindow, so hiding that window in Unity hides every
        // page, while the menu holds each page in its own field.
        menu.helpPage1 = Add("HelpPage1", help);
        menu.helpPage2 = Add("HelpPage2", help);
        menu.helpPage3 = Add("HelpPage3", help);
        menu.helpPage4 = Add("HelpPage4", help);
        menu.helpPage5 = Add("HelpPage5", help);
        menu.helpPage6 = Add("HelpPage6", help);
        menu.helpPage7 = Add("HelpPage7", help);
        menu.helpPage8 = Add("HelpPage8", help);
        menu.buriedTreasureButton = Add("BuriedTreasureButton", canvas);
        menu.jumpScareJerry = Add("JumpScareJerry", canvas);

        menu.fullScreenToggle = Toggle("FullScreenToggle", video, menu.FullScreenToggle);
        // The object is named TextToggle but the menu field is screenToggle; lines delivered by
        // Program must use the object name.
        menu.screenToggle = Toggle("TextToggle", video, menu.ToggleText);
        menu.tipsToggle = Toggle("TipsToggle", video, menu.ToggleTips);
        menu.forceRelaysToggle = Toggle("ForceRelaysToggle", technical, menu.ToggleForceRelays);
        menu.enableLegacyUIToggle = Toggle("LegacyUIToggle", technical, menu.ToggleLegacyUI);
        // The options are added in this order, so ChangeRelayRegion receives the chosen position:
        // picking "US West" passes 2, and "Asia" passes 4.
        menu.relayRegionDropdown = Add("RelayRegionDropdown", technical, typeof(Dropdown)).GetComponent<Dropdown>();
        menu.relayRegionDropdown.AddOptions(new List<string> { "Auto", "US East", "US West", "Europe", "Asia" });
        menu.relayRegionDropdown.onValueChanged.AddListener(menu.ChangeRelayRegion);
        menu.censorSwearingToggle = Toggle("CensorSwearingToggle", accessibility, menu.ToggleCensorSwearing);
        menu.chatBackgroundToggle = Toggle("ChatBackgroundToggle", accessibility, menu.ToggleChatBackground);
        menu.arachnophobiaToggle = Toggle("ArachnophobiaToggle", accessibility, menu.ToggleArachnophobia);

        ScreenResolutions resolutions = Add("ScreenResolutions", video).AddComponent<ScreenResolutions>();
        // The dropdown is on its own object beside ScreenResolutions under the video window, and
        // reaches it only through dropdownMenu.
        resolutions.dropdownMenu = Add("ResolutionDropdown", video, typeof(Dropdown)).GetComponent<Dropdown>();
        resolutions.dropdownMenu.AddOptions(new List<string> { "Option A", "Option B", "Option C" });
        MixerManagerBehavior mixer = Add("MixerManager", audio).AddComponent<MixerManagerBehavior>();
        mixer.masterMixer = new AudioMixer();
        mixer.musicSlider = Add("MusicSlider", audio, typeof(Slider)).GetComponent<Slider>();
        mixer.FXSlider = Add("FXSlider", audio, typeof(Slider)).GetComponent<Slider>();
        mixer.MasterSlider = Add("MasterSlider", audio, typeof(Slider)).GetComponent<Slider>();

        Add("VersionText", canvas, typeof(Text)).AddComponent<VersionDisplay>();
        // This is a root object with no parent, so deactivating MainMenuCanvas leaves the tech log
        // shown; its text and two images are its children.
        TechLogCanvasBehavior techLog = Add("TechLogCanvas", null).AddComponent<TechLogCanvasBehavior>();
        techLog.textComponent = Add("TechLogText", techLog.gameObject, typeof(Text)).GetComponent<Text>();
        techLog.imageComponent = Add("TechLogImage", techLog.gameObject, typeof(Image)).GetComponent<Image>();
        techLog.imageComponent2 = Add("TechLogImage2", techLog.gameObject, typeof(Image)).GetComponent<Image>();
    }

    // Made before the canvas, so that its Start (which readies the Steam call results) runs before the menu hides it.
    private static GameObject BuildLeaderBoardWindow()
    {
        GameObject window = Add("LeaderBoardWindow", null);
        LeaderboardWindowBehavior leaderboard = window.AddComponent<LeaderboardWindowBehavior>();
        leaderboard.vesselText = Add("VesselText", window, typeof(Text)).GetComponent<Text>();
        leaderboard.vesselNames = new[] { "Crevette", "Requin", "Perle", "Espadon", "Poubelle", "Atomique" };
        // The entry prefab comes from PlayerLoop.CreatePrefab, not Add, so Find never gets it from
        // the name table.
        leaderboard.leaderboardEntryPrefab = PlayerLoop.CreatePrefab("LeaderBoardEntry", typeof(Text), typeof(LeaderBoardEntryBehavior));
        leaderboard.leaderboardContentParent = Add("LeaderBoardContent", window);
        return window;
    }

    private static void BuildNetworkManager()
    {
        // Player, GameSessionOptions and SubmarineInteriorLoader are each made as prefabs with a
        // NetworkIdentity, and Renderers becomes a child of Player. All of them exist before the
        // NetworkManager object takes Player as playerPrefab.
        GameObject player = PlayerLoop.CreatePrefab("Player", typeof(NetworkIdentity), typeof(PlayerNetworking));
        PlayerLoop.CreatePrefab("Renderers").transform.SetParent(player.transform, false);
        PlayerNetworking networking = player.GetComponent<PlayerNetworking>();
        networking.GameSessionOptionsPrefab = PlayerLoop.CreatePrefab("GameSessionOptions", typeof(NetworkIdentity), typeof(GameSessionOptions));
        networking.LoaderPrefab = PlayerLoop.CreatePrefab("SubmarineInteriorLoader", typeof(NetworkIdentity), typeof(SubmarineInteriorLoaderBehavior));
        GameObject manager = Add("NetworkManager", null, typeof(NetworkDiscovery), typeof(SteamManager), typeof(TeldavikNATHelper));
        NetworkManagerBehavior behavior = manager.AddComponent<NetworkManagerBehavior>();
        behavior.playerPrefab = player;
        behavior.hasDisabled = false;
        // SteamBehavior is added before DiscordBehavior, and discordBehav is assigned only after
        // both exist. In Unity, AddComponent on an active object runs Awake at once, so any Awake
        // of SteamBehavior sees the field unset.
        manager.AddComponent<SteamBehavior>().discordBehav = manager.AddComponent<DiscordBehavior>();
    }

    /// <summary>
    /// Creates an object holding the given component types in order and places it under parent when
    /// one is given. A null parent leaves it at the scene root. The object is then recorded by name
    /// for Find.
    /// </summary>
    private static GameObject Add(string name, GameObject parent, params System.Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        built[name] = go;
        return go;
    }

    /// <summary>
    /// Subscribing onValueChanged means the handler receives the toggle's new isOn value each time
    /// it changes.
    /// </summary>
    private static Toggle Toggle(string name, GameObject window, UnityEngine.Events.UnityAction<bool> onValueChanged)
    {
        Toggle toggle = Add(name, window, typeof(Toggle)).GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(onValueChanged);
        return toggle;
    }
}
