/*
 * Main menu controller: it loads saved options, finds and hides each menu window, copies stored
 * option values into the UI controls and applies a saved screen resolution. Most button handlers
 * show or hide one window, while the option handlers write a control's value into OptionsData and
 * log it. AccessCodeInput compares the extras input text with fixed codes and marks the matching
 * cosmetic items as purchased, saving item data with each grant. Help pages step around a ring of
 * eight, and Play closes the curtains and hands off to NetworkManagerBehavior one second later.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public partial class MainMenuManagerBehavior : MonoBehaviour
{
    /// <summary>
    /// Start fills these controls from OptionsData; several option handlers further down read these
    /// controls instead of their event argument.
    /// </summary>
    public Toggle tipsToggle;
    public Toggle screenToggle;
    public Toggle fullScreenToggle;
    public Toggle forceRelaysToggle;
    public Toggle enableLegacyUIToggle;
    public Toggle censorSwearingToggle;
    public Toggle chatBackgroundToggle;
    public Toggle arachnophobiaToggle;
    public Dropdown relayRegionDropdown;
    /// <summary>
    /// The access-code field, taken from the extras window's children in Start.
    /// </summary>
    private InputField myInputField;


    public AudioSource curtainSound;

    /// <summary>
    /// Each is found by name in Start and hidden; every later open or close only flips its active
    /// state.
    /// </summary>
    private GameObject exitPrompt;
    private GameObject options;
    private GameObject vidOptions;
    private GameObject audOptions;
    private GameObject techOptions;
    private GameObject accessibilityOptions;
    private GameObject controls;
    private GameObject extras;
    private GameObject credits;
    private GameObject leaderBoards;
    private GameObject help;
    private GameObject gamepadControls;
    private GameObject keypadControls;
    private GameObject curtains;

    /// <summary>
    /// Eight help pages. Start leaves only the first one active, and HowToNext and HowToPrevious
    /// rely on that to find the current page.
    /// </summary>
    public GameObject helpPage1;
    public GameObject helpPage2;
    public GameObject helpPage3;
    public GameObject helpPage4;
    public GameObject helpPage5;
    public GameObject helpPage6;
    public GameObject helpPage7;
    public GameObject helpPage8;
    public GameObject buriedTreasureButton;
    public GameObject jumpScareJerry;

    /// <summary>
    /// Runs before Start, so OptionsData is already loaded when Start copies it into the controls.
    /// </summary>
    void Awake()
    {
        OptionsData.LoadStatData();
    }

    void Start()
    {
        // GameObject.Find only returns active objects, so each window must be active in the scene
        // when Start runs; it is hidden right after being found, and a window that isn't found
        // makes the following SetActive call throw.
        exitPrompt = GameObject.Find("ExitPrompt");
        exitPrompt.SetActive(false);
        options = GameObject.Find("OptionsWindow");
        options.SetActive(false);
        vidOptions = GameObject.Find("VideoOptionsWindow");
        vidOptions.SetActive(false);
        audOptions = GameObject.Find("AudioOptionsWindow");
        audOptions.SetActive(false);
        techOptions = GameObject.Find("TechnicalOptionsWindow");
        techOptions.SetActive(false);
        accessibilityOptions = GameObject.Find("AccessibilityOptionsWindow");
        accessibilityOptions.SetActive(false);
        controls = GameObject.Find("ControlOptionsWindow");
        controls.SetActive(false);
        extras = GameObject.Find("ExtrasWindow");
        extras.SetActive(false);
        credits = GameObject.Find("CreditsWindow");
        credits.SetActive(false);
        leaderBoards = GameObject.Find("LeaderBoardWindow");
        leaderBoards.SetActive(false);

        // Page 1 starts as the only active page; afterwards pages keep whatever state navigation
        // leaves, even after help is closed.
        helpPage1.SetActive(true);
        helpPage2.SetActive(false);
        helpPage3.SetActive(false);
        helpPage4.SetActive(false);
        helpPage5.SetActive(false);
        helpPage6.SetActive(false);
        helpPage7.SetActive(false);
        helpPage8.SetActive(false);

        help = GameObject.Find("HelpWindow");
        help.SetActive(false);

        gamepadControls = GameObject.Find("GamepadControlWindow");
        gamepadControls.SetActive(false);

        keypadControls = GameObject.Find("ControlsWindow");
        keypadControls.SetActive(false);

        tipsToggle.isOn = OptionsData.toolTips;
        forceRelaysToggle.isOn = OptionsData.forceRelays;
        enableLegacyUIToggle.isOn = OptionsData.enableLegacyUI;
        censorSwearingToggle.isOn = OptionsData.censorSwearing;
        // Censor takes the inverse of the option: with censoring on, swear words are not allowed.
        Censor.allowSwearWords = !OptionsData.censorSwearing;
        chatBackgroundToggle.isOn = OptionsData.chatBackgroundEnabled;
        // The dropdown's value is an option index, and the saved relay region number is used
        // directly as that index.
        relayRegionDropdown.value = OptionsData.relayRegionInt;
        arachnophobiaToggle.isOn = OptionsData.arachnophobiaMode;

        buriedTreasureButton.SetActive(false);
        //screen resolutions
        if (OptionsData.screenWidth >= 480 && OptionsData.screenHeight >= 480)
        {
            // A saved size is applied only if both sides are at least 480, and anything wider than
            // 2560 or taller than 1440 is replaced outright by 2560x1440 rather than scaled. For
            // example, 3840x2160 becomes 2560x1440, 1920x1080 is used as is, and 400x1080 leaves
            // the resolution unchanged. The current fullscreen mode and the saved refresh rate are
            // passed through.
            if (OptionsData.screenHeight > 1440 || OptionsData.screenWidth > 2560)
            {
                Screen.SetResolution(2560, 1440, Screen.fullScreen, OptionsData.refreshRate);
            }
            else
            {
                Screen.SetResolution(OptionsData.screenWidth, OptionsData.screenHeight, Screen.fullScreen, OptionsData.refreshRate);
            }
        }
        // The includeInactive argument is true because extras was already hidden above.
        myInputField = extras.GetComponentInChildren<InputField>(true);

        // The curtains are found but not hidden; PlayButton drives their animator.
        curtains = GameObject.Find("Curtains");

        PublicItemVariables.LoadItemData();
        GlobalStats.LoadStatData();
    }

    /// <summary>
    /// ReportBug, Discord, Forums, Twitch and Wiki each pass a fixed address to Application.OpenURL
    /// and change no menu state.
    /// </summary>
    public void ReportBug()
    {
        Application.OpenURL("http://steamcommunity.com/app/307110/discussions/3/");
    }

    public void Discord()
    {
        Application.OpenURL("https://discord.gg/wntgd");
    }

    public void Forums()
    {
        Application.OpenURL("https://steamcommunity.com/app/307110/discussions/");
    }

    public void Twitch()
    {
        Application.OpenURL("https://www.twitch.tv/examplestudio");
    }

    public void Wiki()
    {
        Application.OpenURL("https://weneedtogodeeper.gamepedia.com/We_Need_To_Go_Deeper_Wiki");
    }



    public void PlayButton()
    {
        // Clearing the animator's open flag closes the curtains; Invoke delays PlayButtonFunction
        // by one second, after the close has started and its sound is playing.
        curtains.GetComponent<Animator>().SetBool("open", false);
        curtainSound.Play();
        Invoke("PlayButtonFunction", 1);
    }

    /// <summary>
    /// Reaches NetworkManagerBehavior through the NetworkManager singleton's GameObject and passes
    /// it the string PlayMenu.
    /// </summary>
    public void PlayButtonFunction()
    {
        ((NetworkManager)NetworkManager.singleton).GetComponent<NetworkManagerBehavior>().CallFireOnGameEnd("PlayMenu");
    }

    /// <summary>
    /// The open and close handlers below each flip one window's active state; none of them closes
    /// the others, so several windows can be shown at once.
    /// </summary>
    public void OptionsButton()
    {
        options.SetActive(true);
    }

    public void OptionsCloseButton()
    {
        options.SetActive(false);
    }

    public void VideoOptionsButton()
    {
        vidOptions.SetActive(true);
    }

    public void VideoOptionsCloseButton()
    {
        vidOptions.SetActive(false);
    }

    public void AudioOptionsButton()
    {
        audOptions.SetActive(true);
    }

    public void AudioOptionsCloseButton()
    {
        audOptions.SetActive(false);
    }

    public void TechnicalOptionsButton()
    {
        techOptions.SetActive(true);
    }
    
    public void TechnicalOptionsCloseButton()
    {
        techOptions.SetActive(false);
    }

    public void AccessibilityOptionsButton()
    {
        accessibilityOptions.SetActive(true);
    }

    public void AccessibilityOptionsCloseButton()
    {
        accessibilityOptions.SetActive(false);
    }

    public void ControlsButton()
    {
        controls.SetActive(true);
    }

    public void ControlsCloseButton()
    {
        controls.SetActive(false);
    }

    public void FullScreenToggle(bool state)
    {
        Screen.fullScreen = state;
        UnityEngine.Debug.Log("FullScreen equals " + Screen.fullScreen.ToString());
    }

    public void ExtrasButton()
    {
        extras.SetActive(true);
    }

    public void ExtrasCloseButton()
    {
        extras.SetActive(false);
    }

    public void CreditsButton()
    {
        credits.SetActive(true);
    }

    public void CreditsCloseButton()
    {
        credits.SetActive(false);
    }

    /// <summary>
    /// Tests the extras input text against fixed codes and grants the listed items for a match;
    /// entering a code that was already used just sets the same items again.
    /// </summary>
    public void AccessCodeInput()
    {
        // The whole body sits in a try block, so an exception from the item or relic calls is
        // logged as a warning instead of reaching the UI event that called this.
        try
        {
            // The checks are independent if statements, but since every literal differs, at most
            // one block matches a given text. These early checks accept only the exact upper- or
            // lower-case forms listed, so mixed case fails.
            if (myInputField.text == "00204-389-1902-5530" || myInputField.text == "0020438919025530")
            {
                // Each grant marks the item purchased and then calls SaveItemData(true) inside the
                // same block.
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.duopusHat, true);
                PublicItemVariables.SaveItemData(true);
            }

            if (myInputField.text == "9980-1754-0725" || myInputField.text == "1180-1754-0725")
            {
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.blobfishHat, true);
                PublicItemVariables.SaveItemData(true);
            }

            if (myInputField.text == "GUESTCODEA" || myInputField.text == "guestcodea")
            {
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.boglinHat, true);
                PublicItemVariables.SaveItemData(true);
            }

            if (myInputField.text == "GUESTCODEB" || myInputField.text == "guestcodeb")
            {
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.markiplierMustache, true);
                PublicItemVariables.SaveItemData(true);
            }

            if (myInputField.text == "GUESTCODEC" || myInputField.text == "guestcodec")
            {
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.septicEyeHat, true);
                PublicItemVariables.SaveItemData(true);
            }

            if (myInputField.text == "GUESTCODED" || myInputField.text == "guestcoded")
            {
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.lordMinionHat, true);
                PublicItemVariables.SaveItemData(true);
            }

            if (myInputField.text == "GUESTCODEE" || myInputField.text == "guestcodee")
            {
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.muyskermHat, true);
                PublicItemVariables.SaveItemData(true);
            }

            // Loops over every value of the Items enum, marks each one unlocked and purchased, and
            // saves once after the loop.
            if (myInputField.text == "DISNEYDEV" || myInputField.text == "disneydev" || myInputField.text == "VIPTOUR")
            {
                foreach (PublicItemVariables.Items item in System.Enum.GetValues(typeof(PublicItemVariables.Items)))
                {
                    PublicItemVariables.SetUnlocked(item, true);
                    PublicItemVariables.SetPurchased(item, true);
                }

                PublicItemVariables.SaveItemData(true);
            }

            if (myInputField.text == "POISONAPPLE")
            {
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.poisonApple, true);
                PublicItemVariables.SaveItemData(true);
            }

            if (myInputField.text == "B-0V1N3")
            {
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.bessieMask, true);
                PublicItemVariables.SaveItemData(true);
            }

            if (myInputField.text == "70SGUY")
            {
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.seventiesHeadband, true);
                PublicItemVariables.SaveItemData(true);
            }

            if (myInputField.text == "EXSUPRA")
            {
                // This code grants its item only if the relic is already unlocked; otherwise
                // nothing happens and no message is shown.
                if (RelicsController.GetRelic(RelicsController.RELICS.Encased_Staff).unlocked == true)
                {
                    PublicItemVariables.SetPurchased(PublicItemVariables.Items.eldritchStaff, true);
                    PublicItemVariables.SaveItemData(true);
                }
            }

            if (myInputField.text == "LONELYASTRONAUT" || myInputField.text == "lonelyastronaut")
            {
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.lonelyAstronaut, true);
                PublicItemVariables.SaveItemData(true);
            }
            // Each of these codes grants a whole group of items and then saves once.
            if (myInputField.text == "HALLOWEEN_ITEMS_FAIL_SAFE01")
            {
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.horsemanAttire, true);
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.squashMask, true);
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.cornMask, true);
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.pumpkinMask, true);
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.appleMask, true);
                PublicItemVariables.SaveItemData(true);
            }
            if (myInputField.text == "HOLIDAY_ITEMS_FAIL_SAFE02")
            {
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.sugarPlumAttire, true);
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.sugarPlumHair, true);
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.sugarPlumHat, true);
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.nutCrackerMask1, true);
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.nutCrackerMask2, true);
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.nutCrackerMask3, true);
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.nutCrackerMask4, true);
                PublicItemVariables.SaveItemData(true);
            }
            if (myInputField.text == "SUMMER_ITEMS_FAIL_SAFE03")
            {
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.aztecEagleHat, true);
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.aztecJaguarHat, true);
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.aztecSunCrown, true);
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.aztecTurquoiseMask, true);
                PublicItemVariables.SaveItemData(true);
            }
            if (myInputField.text == "EASTER_ITEMS_FAIL_SAFE04")
            {
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.chickMask, true);
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.rabbitMask, true);
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.duckMask, true);
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.lambMask, true);
                PublicItemVariables.SaveItemData(true);
            }

            // From here on the text is upper-cased before comparing, so any mix of cases matches.
            if (myInputField.text.ToUpper() == "GUESTCODEF")
            {
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.SharkCatHat, true);
                PublicItemVariables.SaveItemData(true);
            }

            if (myInputField.text.ToUpper() == "IGP")
            {
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.igpHat, true);
                PublicItemVariables.SaveItemData(true);
            }

            if (myInputField.text.ToUpper() == "GUESTCODEG")
            {
                PublicItemVariables.SetPurchased(PublicItemVariables.Items.icyHat, true);
                PublicItemVariables.SaveItemData(true);
            }

            
        }
        catch(System.Exception e)
        {
            UnityEngine.Debug.LogWarning("Error inputting access code. Error: " + e.ToString());
        }
    }

    public void CatalogButton()
    {
    }

    public void ExitButton()
    {
        // ExitButton only shows the confirmation prompt; ExitReally quits and NoStay hides the
        // prompt again.
        exitPrompt.SetActive(true);
    }

    public void ExitReally()
    {
        Application.Quit();
    }

    public void NoStay()
    {
        exitPrompt.SetActive(false);
    }

    public void DeleteSave()
    {
        // Deletes saved stats and saved item data; OptionsData is not touched here.
        GlobalStats.DeleteStatData();
        PublicItemVariables.DeleteItemData();
    }

    #region Help
    //helppages

    public void HowToPopUp()
    {
        help.SetActive(true);
    }

    public void HowToClose()
    {
        help.SetActive(false);
    }

    public void HowToNext()
    {
        // Finds the first active page in order and moves one page forward, with page 8 wrapping to
        // 1. If no page is active only a log line is written, and if several are active only the
        // first one found moves.
        if(helpPage1.activeSelf == true)
        {
            helpPage1.SetActive(false);
            helpPage2.SetActive(true);
        }
        else if (helpPage2.activeSelf == true)
        {
            helpPage2.SetActive(false);
            helpPage3.SetActive(true);
        }
        else if (helpPage3.activeSelf == true)
        {
            helpPage3.SetActive(false);
            helpPage4.SetActive(true);
        }
        else if (helpPage4.activeSelf == true)
        {
            helpPage4.SetActive(false);
            helpPage5.SetActive(true);
        }
        else if (helpPage5.activeSelf == true)
        {
            helpPage5.SetActive(false);
            helpPage6.SetActive(true);
        }
        else if (helpPage6.activeSelf == true)
        {
            helpPage6.SetActive(false);
            helpPage7.SetActive(true);
        }
        else if (helpPage7.activeSelf == true)
        {
            helpPage7.SetActive(false);
            helpPage8.SetActive(true);
        }
        else if (helpPage8.activeSelf == true)
        {
            helpPage8.SetActive(false);
            helpPage1.SetActive(true);
        }
        else
        {
            UnityEngine.Debug.Log("Next Button pressed.");
        }
    }

    public void HowToPrevious()
    {
        // The backward mirror of HowToNext, with page 1 wrapping to 8; if no page is active
        // nothing happens.
        if (helpPage1.activeSelf == true)
        {
            helpPage1.SetActive(false);
            helpPage8.SetActive(true);
        }
        else if (helpPage2.activeSelf == true)
        {
            helpPage2.SetActive(false);
            helpPage1.SetActive(true);
        }
        else if (helpPage3.activeSelf == true)
        {
            helpPage3.SetActive(false);
            helpPage2.SetActive(true);
        }
        else if (helpPage4.activeSelf == true)
        {
            helpPage4.SetActive(false);
            helpPage3.SetActive(true);
        }
        else if (helpPage5.activeSelf == true)
        {
            helpPage5.SetActive(false);
            helpPage4.SetActive(true);
        }
        else if (helpPage6.activeSelf == true)
        {
            helpPage6.SetActive(false);
            helpPage5.SetActive(true);
        }
        else if (helpPage7.activeSelf == true)
        {
            helpPage7.SetActive(false);
            helpPage6.SetActive(true);
        }
        else if (helpPage8.activeSelf == true)
        {
            helpPage8.SetActive(false);
            helpPage7.SetActive(true);
        }
    }
    #endregion
    #region Leaderboards
    //leaderboards

    public void LeaderBoardOpen()
    {
        // The window is activated first, and then its LeaderboardWindowBehavior is asked to fetch
        // entries.
        leaderBoards.SetActive(true);
        leaderBoards.GetComponent<LeaderboardWindowBehavior>().GrabLeaderboardEntries();
    }

    public void LeaderBoardClose()
    {
        leaderBoards.SetActive(false);
    }

    public void LeaderBoardNext()
    {

    }

    public void LeaderBoardPrevious()
    {

    }
    #endregion

    public void RestartButton()
    {
        // Quitting is delayed two seconds through RestartFunction, while the launcher executable
        // named in the call is started right away.
        Invoke("RestartFunction", 2);
        Process.Start("DeeperLauncherZ.exe");
    }

    public void RestartFunction()
    {
        Application.Quit();
    }

    public void ToggleVoice(bool state)
    {
        // ToggleVoice, ToggleText and ToggleTips store the event's bool; the option handlers after
        // them read the bound control's current value instead.
        OptionsData.muteAllVoice = state;
        UnityEngine.Debug.Log("Changed option state: Toggle Voice: " + OptionsData.muteAllVoice);
    }

    public void ToggleText(bool state)
    {
        OptionsData.muteAllText = state;
        UnityEngine.Debug.Log("Changed option state: Mute All Text: " + OptionsData.muteAllText);
    }

    public void ToggleTips(bool state)
    {
        OptionsData.toolTips = state;
        UnityEngine.Debug.Log("Changed option state: Tool Tips: " + OptionsData.toolTips);
    }

    public void ToggleLegacyUI(bool state)
    {
        OptionsData.enableLegacyUI = enableLegacyUIToggle.isOn;
        UnityEngine.Debug.Log("Changed option state: Enable Legacy UI: " + OptionsData.enableLegacyUI);
    }

    public void ToggleCensorSwearing(bool state)
    {
        OptionsData.censorSwearing = censorSwearingToggle.isOn;
        UnityEngine.Debug.Log("Changed option state: Censor Swearing: " + OptionsData.censorSwearing);
    }

    public void ToggleChatBackground(bool state)
    {
        OptionsData.chatBackgroundEnabled = chatBackgroundToggle.isOn;
        UnityEngine.Debug.Log("Changed option state: Chat Background: " + OptionsData.chatBackgroundEnabled);
    }

    public void ToggleForceRelays(bool state)
    {
        OptionsData.forceRelays = forceRelaysToggle.isOn;
        UnityEngine.Debug.Log("Changed option state: Force Relays: " + OptionsData.forceRelays);
    }

    public void ChangeRelayRegion(int newVal)
    {
        // Stores the dropdown's selected index as the relay region number.
        OptionsData.relayRegionInt = relayRegionDropdown.value;
        UnityEngine.Debug.Log("Changed option state: Relay Region: " + OptionsData.relayRegionInt);
    }

    public void ToggleArachnophobia(bool state)
    {
        OptionsData.arachnophobiaMode = arachnophobiaToggle.isOn;
        UnityEngine.Debug.Log("Changed option state: Arachnophobia Mode: " + OptionsData.arachnophobiaMode);
    }
    public void UpdateLink()
    {
        Application.OpenURL("http://steamcommunity.com/app/307110/allnews/");
    }

    public void JumpScare()
    {
        // Shows the object, plays its sound, and hides it again 1.5 seconds later through
        // JumpScareOff.
        jumpScareJerry.SetActive(true);
        jumpScareJerry.GetComponent<AudioSource>().Play();
        Invoke("JumpScareOff", 1.5f);
    }

    public void JumpScareOff()
    {
        jumpScareJerry.SetActive(false);
    }


    public void Update()
    {
        // Releasing Escape only opens the options window; it never closes it.
        if(Input.GetKeyUp(KeyCode.Escape))
        {
            OptionsButton();
        }
    }

    public void GamepadControlsOn()
    {
        gamepadControls.SetActive(true);
    }

    public void KeyboardControlsOn()
    {
        keypadControls.SetActive(true);
    }

    public void GamepadControlsOff()
    {
        gamepadControls.SetActive(false);
    }

    public void KeyboardControlsOff()
    {
        keypadControls.SetActive(false);
    }

    public void BuriedTreasureExtras()
    {
        string path = Application.dataPath + "/../";
    }

    void CheckForRelicAchievement()
    {
        if(RelicsController.FoundAllRelics() == true)
        {

        }
    }
}
