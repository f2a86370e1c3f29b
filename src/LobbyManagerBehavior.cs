using Elronex.Cryptography;
using Steamworks;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using UnityEngine.Networking.Types;
using UnityEngine.UI;

/// <summary>
/// This script contains methods to control the LobbyMenu panel (items avaliable before joining a lobby).
/// Also tracks what characters are in a lobby and which are ready
/// </summary>
public partial class LobbyManagerBehavior : MonoBehaviour
{
    public delegate void LobbyManagerEvents();
    public static event LobbyManagerEvents OnLobbyStart;
    public static event LobbyManagerEvents OnStartButtonPressedOverNetwork;

    /// <summary>
    /// Decremented once per second by StartButtonCountdown; only ClearAllStatics restores it to 5.
    /// </summary>
    public static int countdown = 5;
    public Button awakenedButton;

    public Button steamInviteButton;

    public Toggle midGameJoinToggle;

    public Text kickPlayerConfirmationText;
    private InputField chatInputField;      //game chat
    public InputField passwordInputField;   //lobby password input
    private string playerName = string.Empty;
    private Button StartButtonButton;
    private Text StartButtonText;
    private Button LobbyBackButton;

    public static bool gameStarting = false;

    //for armory ship houshing three subs, used to set sprite and submarine scene
    public Sprite vesselOption1;
    public Sprite vesselOption2;
    [SerializeField]
    public string[] scenesForVessels;

    [TextArea(3, 10)]
    public string[] descriptionsForVessels;
    public Sprite[] spritesForVessels;
    /// <summary>
    /// Index into scenesForVessels, descriptionsForVessels and spritesForVessels, which must all be
    /// the same length.
    /// </summary>
    public static int selectedVesselIndex = 0;

    private CSteamID mySteamId;
    private PlayerNetworking playerNetworking;
    private NetworkManagerBehavior managerBehavior;
    public PlayerListingsHandler listingsHandler;

    /// <summary>
    /// Holds each of the 4 player scenes in the lobby screen
    /// </summary>
    public List<PlayerSlot> playerSlots = new List<PlayerSlot>();

    //being used to create only one log event for an Analytics event about an actual game session
    private bool loggedStartGame = false;

    //used to determine who placed vote for host kick
    public PlayerSlot mostRecentlySelectedPlayerSlot;
    public GameObject mostRecentlySelectedPlayer;

    private GameObject curtains;
    private GameObject chatField;
    private GameObject vesselButton;
    private GameObject vesselRightButton;
    private GameObject vesselLeftButton;
    private GameObject vesselDescription;
    private GameObject vesselNameInput;
    private GameObject childPanel;
    private GameObject customPanel;
    private GameObject kickPlayerPopup;
    private GameObject lockButton;
    private GameObject passwordPopup;

    /// <summary>
    /// Loaded in Awake so purchase data is ready before any Start or button handler checks unlocked
    /// submarines.
    /// </summary>
    void Awake()
    {
      PublicItemVariables.LoadItemData();
    }
    /// <summary>
    /// Defines the player slots and their key components.
    /// The ChatInputField is defined once and populated with proper method once the world is up and loaded.
    /// </summary>
    void Start()
    {
        //defines the player slots and their buttons
        PlayerSlot[] _playerSlots = GetComponentsInChildren<PlayerSlot>();
        for (int i = 0; i < _playerSlots.Length; i++)
        {
            playerSlots.Add(_playerSlots[i]);
            // buttonIndex follows hierarchy order, the same order UpdatePlayerSlots fills the
            // slots in.
            _playerSlots[i].buttonIndex = i;
        }

        curtains = GameObject.Find("Curtains");
        chatField = GameObject.Find("ChatField");
        chatInputField = GameObject.Find("ChatInputField").GetComponent<InputField>();
        // Curtains open on entering the lobby; StartButtonCountdown and LeaveButton close them.
        curtains.GetComponent<Animator>().SetBool("open", true);

        vesselButton = GameObject.Find("VesselPanel");
        vesselRightButton = GameObject.Find("VesselRightButton");
        vesselLeftButton = GameObject.Find("VesselLeftButton");
        vesselDescription = GameObject.Find("VesselDescription");
        vesselNameInput = GameObject.Find("VesselNameInput");

        StartButtonButton = GameObject.Find("StartButton").GetComponent<Button>();
        StartButtonText = StartButtonButton.gameObject.GetComponentInChildren<Text>();
        LobbyBackButton = GameObject.Find("LobbyBackButton").GetComponent<Button>();
        childPanel = transform.Find("LobbyMenuPanel").gameObject;
        customPanel = GameObject.Find("CustomOptionsPanel");
        kickPlayerPopup = GameObject.Find("KickPlayerConfirmPopup");
        lockButton = GameObject.Find("LockGameToggle");     //finds the 'Open/ Closed' lock button
        passwordPopup = GameObject.Find("SetPasswordPopup");

        // Retries every 0.1 s until a PlayerListingsHandler exists; UpdatePlayerSlots does nothing
        // while it is null.
        FindListingsHandler();

        // These panels are found above while still active and only hidden here, because
        // GameObject.Find does not return inactive objects.
        childPanel.SetActive(false);
        customPanel.SetActive(false);
        kickPlayerPopup.SetActive(false);
        passwordPopup.SetActive(false);

        GameControllerBehavior.chatField = chatField;

        // Removed again in OnDestroy, so the static events don't keep calling a destroyed object.
        NetworkManagerBehavior.OnStartLoadout += DisableLobbyCanvas;
        NetworkManagerBehavior.OnGameEnd += ResetAllStatics;
        NetworkManagerBehavior.OnGameEnd += AllEventsNull;

        if (SteamManager.Initialized)
        {
            mySteamId = SteamUser.GetSteamID();
            playerName = SteamFriends.GetFriendPersonaName(mySteamId);
        }
    }

    /// <summary>
    /// To be called when standard local world load first ends
    /// </summary>
    private void ResetAllStatics()
    {
        ClearAllStatics();
    }

    /// <summary>
    /// Also resets delegates (events)
    /// </summary>
    public static void ClearAllStatics()
    {
        // Clearing the events drops every subscriber, including ones on other objects; they must
        // subscribe again for the next lobby.
        countdown = 5;
        gameStarting = false;
        selectedVesselIndex = 0;
        OnLobbyStart = null;
        OnStartButtonPressedOverNetwork = null;
    }

    /// <summary>
    /// Reset all delegates
    /// </summary>
    private void AllEventsNull()
    {
        OnLobbyStart = null;
        OnStartButtonPressedOverNetwork = null;
    }

    //Lobby Manager is a top level one-off object, do not use scene transitions here unless you want it to exist for every single game
    void OnDestroy()
    {
        NetworkManagerBehavior.OnStartLoadout -= DisableLobbyCanvas;
        NetworkManagerBehavior.OnGameEnd -= ResetAllStatics;
        NetworkManagerBehavior.OnGameEnd -= AllEventsNull;

        StopAllCoroutines();
        CancelInvoke();

    }

    void Update()
    {   //setting active the lobby canvas

        if (NetworkManager.singleton != null && NetworkManager.singleton.IsClientConnected())
        {
            // Runs every frame while connected; only the LAN host gets working vessel controls.
            childPanel.SetActive(true);

            // only the host has control over the submarine selection.
            vesselButton.GetComponent<Button>().interactable = NetworkManagerBehavior.isLANHost;
            vesselLeftButton.GetComponent<Button>().interactable = NetworkManagerBehavior.isLANHost;
            vesselRightButton.GetComponent<Button>().interactable = NetworkManagerBehavior.isLANHost;

            //updating player slots
            UpdatePlayerSlots();
        }

        // Clients lose the invite button once their player object exists; nothing in this class
        // turns it back on.
        if (NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer == false)
        {
            steamInviteButton.interactable = false;
        }
    }

    //syncronizes the players slots' contents and displays
    private void UpdatePlayerSlots()
    {
        // With an empty crew list the slots keep their previous players instead of being cleared.
        if (playerSlots != null && listingsHandler != null && listingsHandler.orderedCrew.Count > 0)
        {
            //first clear
            foreach (PlayerSlot pSlot in playerSlots)
            {
                pSlot.myPlayer = null;
            }

            //list is in the same order as we're putting them in, so index the first N slots
            int limit = Mathf.Min(listingsHandler.orderedCrew.Count, playerSlots.Count);
            for (int i = 0; i < limit; i++)
            {
                playerSlots[i].myPlayer = listingsHandler.orderedCrew[i];
            }
        }
    }

    /// <summary>
    /// Defines when and how players can start the game. Host only, Once pressed, they close the curtains, hit a countdown, and go to loading screen until game begins
    /// This sends a message locally so that methods that depend on pressing start button will go, it also sends a networked response so all clients recieve the message as well
    /// </summary>
    public void StartButton()
    {
        //the lobby has started if code got here
        gameStarting = true;
        // Back is locked as soon as start is pressed; StartButtonNetworkedResponse locks it again
        // on every machine.
        LobbyBackButton.interactable = false;

        if (!loggedStartGame)
        {
            loggedStartGame = true;
        }

        NetworkManagerBehavior.myPlayerNetworking.CallCmdHostHitLobbyStartButton();
    }

    /// <summary>
    /// Executed on all machines when host presses start on lobby
    /// </summary>
    public void StartButtonNetworkedResponse()
    {
        // 'Starting Game' is used so that the new 'in game' settings may apply once the player starts the game

        int playerCount = GameSessionOptions.staticPlayersReplaceBots ? NetworkManagerBehavior.allPlayersInGame.Count : NetworkManagerBehavior.crewMembers.Count;
        // Forced to 1 whenever crewMembers is null or empty, even if allPlayersInGame was counted
        // above.
        playerCount = NetworkManagerBehavior.crewMembers == null || NetworkManagerBehavior.crewMembers.Count == 0 ? 1 : playerCount;

        DiscordBehavior.UpdateState("In Lobby", "Starting Game", playerCount, 4, DiscordBehavior.hostingSecret);

        if (OnStartButtonPressedOverNetwork != null)
        {
            OnStartButtonPressedOverNetwork.Invoke();
        }
        else
        {
            Debug.LogError("LobbyManagerBehavior.OnStartButtonPressedOverNetwork() was null.");
        }

        gameStarting = true;
        LobbyBackButton.interactable = false;

        // Timeline: ticks at 1, 2, 3 and 4 s take countdown from 4 to 1, the curtains close on the
        // 4 s tick, and StartButtonFunction runs at 5 s.
        Invoke("StartButtonCountdown", 1);
        
        Invoke("StartButtonFunction", 5);

    }
   
    public void StartButtonFunction()
    {
        TechLogCanvasBehavior.SetDisplayString("Loading adventure...", 9999);

        if (NetworkManagerBehavior.CheckOnStartLoadout() == false)
        {
            // The network manager is found by name, so the scene object must be called
            // obj_NetworkManager.
            managerBehavior = GameObject.Find("obj_NetworkManager").GetComponent<NetworkManagerBehavior>();
            managerBehavior.EnableAll();
        }
        
        if(NetworkManagerBehavior.myPlayerNetworking.isServer)
        {
            // Only the server sets readyToCreateSubInterior.
            NetworkManagerBehavior.readyToCreateSubInterior = true;
        }
    }

    //countdown to then start the fun game
    private void StartButtonCountdown()
    {
        countdown--;
        // Stops rescheduling once countdown reaches 0; the curtain branch runs on both the 1 and 0
        // ticks.
        if (countdown > 0)
            Invoke("StartButtonCountdown", 1);
        if (countdown < 2)
        {
            curtains.GetComponent<Animator>().SetBool("open", false);
            TechLogCanvasBehavior.SetDisplayString("Loading adventure...", 9999);
        }
    }

    /// <summary>
    /// Opens the Steam overlay invite dialog for the current lobby
    /// </summary>
    public void InviteButton()
    {
        if (SteamManager.Initialized && !string.IsNullOrEmpty(DiscordBehavior.hostingSecret))
        {
            // hostingSecret must hold at least two lines: the encrypted lobby id first and the
            // encrypted join password second.
            string[] splits = DiscordBehavior.hostingSecret.Split('\n');
            string id = Cryptography.DecryptRijndael(splits[0]);     //invite code is a Discord key for CSteamID of lobby
            DiscordBehavior.joinPassword = Cryptography.DecryptRijndael(splits[1]);

            ulong steamId;
            // If parsing fails, steamId is 0 and the invite dialog gets a lobby id of 0.
            ulong.TryParse(id, out steamId);
            CSteamID lobbyId = new CSteamID(steamId);

            SteamFriends.ActivateGameOverlayInviteDialog(lobbyId);
        }
        else
        {
            TechLogCanvasBehavior.SetDisplayString("Steam not initialized", 60);
        }
    }

    /// <summary>
    /// Choose the next submarine.
    /// </summary>
    public void VesselNext()
    {
        if (gameStarting == false)
        {
            // Wraps to 0 after the last index; with 6 scenes, index 5 goes to 0.
            if (selectedVesselIndex < scenesForVessels.Length - 1)
            { selectedVesselIndex++; }
            else
            { selectedVesselIndex = 0; }

            SetVesselSprite(selectedVesselIndex);
            // A locked submarine makes this step again in the same direction until an unlocked
            // index is reached; indices 0 to 2 are never locked, so the stepping always ends.
            CheckUnlockedSubmarine(false);
        }
    }

    /// <summary>
    /// For bypassing locked submarines
    /// </summary>
    private void CheckUnlockedSubmarine(bool previous)
    {
        // Only indices 3, 4 and 5 can be locked: 3 and 4 need the matching purchased item, 5 needs
        // Steam running and the DLC with that app id installed.
        switch (selectedVesselIndex)
        {
            case 3:
                if (!PublicItemVariables.GetPurchased(PublicItemVariables.Items.espadon))
                {
                    if (previous)
                        VesselPrevious();
                    else
                        VesselNext();
                }
                break;
            case 4:
                if (!PublicItemVariables.GetPurchased(PublicItemVariables.Items.poubelle))
                {
                    if (previous)
                        VesselPrevious();
                    else
                        VesselNext();
                }
                break;
            case 5:
                if (!SteamManager.Initialized || !SteamApps.BIsDlcInstalled(new AppId_t(1534780)))
                {
                    if (previous)
                        VesselPrevious();
                    else
                        VesselNext();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Choose the previous submarine.
    /// </summary>
    public void VesselPrevious()
    {
        if (gameStarting == false)
        {
            if (selectedVesselIndex > 0)
            { selectedVesselIndex--; }
            else
            { selectedVesselIndex = scenesForVessels.Length - 1; }

            SetVesselSprite(selectedVesselIndex);
            CheckUnlockedSubmarine(true);
        }
    }

    public void VesselRandomize()
    {
        if (gameStarting == false)
        {
            // Max is exclusive, so this'll always qualify to array size-1 for VesselNext()
            selectedVesselIndex = UnityEngine.Random.Range(0, scenesForVessels.Length);

            SetVesselSprite(selectedVesselIndex);
            // A random pick that lands on a locked submarine steps forward to the next unlocked
            // one.
            CheckUnlockedSubmarine(false);
        }
    }

    /// <summary>
    /// Set the sprite for the lobby's vessel selection panel based on index.
    /// </summary>
    public void SetVesselSprite(int index)
    {
        vesselButton.GetComponent<Image>().sprite = spritesForVessels[index];
        vesselDescription.GetComponent<Text>().text = descriptionsForVessels[index];
        string vesselName = scenesForVessels[index];
        int substringIndex = vesselName.IndexOf('_');
        // The scene name must contain an underscore; for example, "Nautilus_Interior" shows the
        // placeholder "The Nautilus".
        vesselName = vesselName.Substring(0, substringIndex);
        vesselNameInput.transform.Find("Placeholder").GetComponent<Text>().text = "The " + vesselName;
        // Index 5 replaces the derived name with a fixed one.
        if (index == 5)
        {
            vesselNameInput.transform.Find("Placeholder").GetComponent<Text>().text = "The Atomique";
        }

        // The choice also sets which interior scene is loaded.
        SubmarineInteriorLoaderBehavior.selectedSubmarineScene = scenesForVessels[index];
    }

    /// <summary>
    /// Activates when anyone presses the leave button, client or host, on the lobby screen
    /// </summary>
    public void LeaveButton()
    {
        //disconnect, halt networking, delete playerlisting by keyvalue, and go back to matchmaking list
        curtains.GetComponent<Animator>().SetBool("open", false);

        if (NetworkManagerBehavior.myPlayerListingButton != null)
        {
            // Only sent when this player's own listing button exists.
            NetworkManagerBehavior.myPlayerNetworking.CallCmdRequestDestroyObject(NetworkManagerBehavior.myPlayerListingButton);
            NetworkManagerBehavior.myPlayerNetworking.CallCmdUnSetPlayerLoadedGame();
        }

        // The 1 s delay gives the curtains and the commands time before the scene changes.
        Invoke("LeaveButtonFunction", 1);
    }

    //gives them a little pause before triggering next scene
    public void LeaveButtonFunction()
    {
        // Only the host in awakened mode gets a token back; it is saved at once and the mode flag
        // cleared so it is granted once.
        if (GameSessionOptions.awakenedModeStatic && NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer)
        {
            GlobalStats.awakenedModeTokens++;
            GlobalStats.SaveStatData();
            GameSessionOptions.awakenedModeStatic = false;
        }

        //remove the weird bug that offline scene isn't default scene
        NetworkManager.singleton.offlineScene = string.Empty;

        DiscordBehavior.ResetDiscord();
        NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().CallFireOnGameEnd("PlayMenu");
    }
    
    public void Player1Ready()
    {
    }
    public void Player2Ready()
    {
    }
    public void Player3Ready()
    {
    }
    public void Player4Ready()
    {

    }

    private void FindListingsHandler()
    {
        listingsHandler = FindObjectOfType<PlayerListingsHandler>();
        if (listingsHandler == null)
            Invoke("FindListingsHandler", 0.1f);
    }

    /// <summary>
    /// When pressing enter after typing text into chat.
    /// </summary>
    public void EnterInput()
    {
        string message = chatInputField.text;

        if (playerNetworking == null)
        {
            // Cached on the first message sent.
            playerNetworking = NetworkManagerBehavior.myPlayerNetworking;
        }

        if (!string.IsNullOrEmpty(message))
        {
            // The name prefix is the Steam persona read in Start and is empty if Steam wasn't
            // initialized.
            playerNetworking.CallCmdMakeLobbyMessage(playerName + ": " + message);
        }
        chatInputField.text = string.Empty;
        // Reselects the field so the player can keep typing.
        chatInputField.Select();
    }

    /// <summary>
    /// Disable the lobby canvas once the local worldload pending -> ingame has begun ~ the LAST thing to go
    /// After this call, the right click menu (game world canvas) and the player HUD (game world canvas) appear
    /// </summary>
    private void DisableLobbyCanvas()
    {
        gameObject.SetActive(false);
    }

    public void CustomPanelOpen()
    {
        customPanel.SetActive(true);
    }

    public void CustomPanelClose()
    {
        customPanel.SetActive(false);
    }

    public void KickPopupOpen()
    {
        kickPlayerPopup.SetActive(true);
        // This local playerName hides the field; the fallback text is used when no slot is
        // selected.
        string playerName = "this player?";
        if (mostRecentlySelectedPlayerSlot != null)
            playerName = mostRecentlySelectedPlayerSlot.playerText.text;

        kickPlayerConfirmationText.text = "Are you sure you want to kick " + playerName + "?";
    }

    public void KickPopupClose()
    {
        kickPlayerPopup.SetActive(false);
    }

    /// <summary>
    /// There are two Kick methods/ designs, this is the one that has the layer of indexing the player, not just directly calling on it
    /// </summary>
    public void KickPlayer()
    {
        KickPopupClose();
        if (mostRecentlySelectedPlayer != null)
        {
            if (mostRecentlySelectedPlayer.GetComponent<NPC_Module_AI>() != null)
            {
                // Bots are removed through their slot, so mostRecentlySelectedPlayerSlot must be
                // set along with mostRecentlySelectedPlayer.
                mostRecentlySelectedPlayerSlot.RemoveBotFromGame();
            }
            else if (mostRecentlySelectedPlayer.GetComponent<MoveCharacter>() != null)
            {
                // Human players are sent to the brig with the kick message instead of being
                // removed directly.
                NetworkManagerBehavior.myPlayerNetworking.CallRpcRequestPlayerToBrig(mostRecentlySelectedPlayer, 1, true, "Kicked: Host has removed you from game");
            }
        }
    }

    //when we call the generic network manager kick function, this kick function is used
    private IEnumerator WaitThenDropConnectionOfKickedPlayer(GameObject playerToKick)
    {
        // Waits 3 s before dropping the kicked player's connection.
        yield return new WaitForSeconds(3);
        PlayerNetworking pn = playerToKick.GetComponent<PlayerNetworking>();
        pn.KickPlayer(playerToKick);
    }

    public void LockValueChanged()
    {
        //this is the event method for the Toggle on the Lock Game button
        if (lockButton.GetComponent<Toggle>().isOn)
        {
            // Toggle on means open; off opens the password popup and the lobby stays as it is
            // until SetPassword runs.
            SetLobbyToOpen();
        }
        else
        {
            PasswordPanelOpen();
        }
    }

    //for opening the password panel
    public void PasswordPanelOpen()
    {
        passwordPopup.SetActive(true);
        
    }

    //for closing the password panel
    public void PasswordPanelClose()
    {
        passwordPopup.SetActive(false);
    }

    /// <summary>
    /// Call only if pressing cancel button on Popup panel. Toggles lock button back to unselected state if cancelled.
    /// </summary>
    public void PasswordPanelCancel()
    {
        Toggle t = lockButton.GetComponent<Toggle>();
        // Setting isOn raises the toggle's value-changed event, so if LockValueChanged is hooked
        // to it, it runs again with the restored value.
        t.isOn = !t.isOn;
        PasswordPanelClose();
    }

    /// <summary>
    /// Set the lobby password (also used to set the lobby state as password protected).
    /// </summary>
    public void SetPassword()
    {
        passwordPopup.SetActive(false);

        if (NetworkManagerBehavior.myPlayerNetworking != null)
        {
            // Only the host may change the lobby password.
            if (NetworkManagerBehavior.myPlayerNetworking.isServer)
            {
                if (SteamManager.Initialized)
                {
                    string text = passwordInputField.text;
                    if (!string.IsNullOrEmpty(text))
                        TeldavikSteamLobbyAttempt.singleton.ChangeLobbyPassword(text);
                    else
                        TechLogCanvasBehavior.SetDisplayString("Password cannot be empty", 120);
                }
                else
                {
                    Debug.LogError("Steam not initialized when attempting to change lobby password");
                    TechLogCanvasBehavior.SetDisplayString("Cannot set password when Steam integration is not enabled", 180);
                }
            }
        }
    }

    /// <summary>
    /// Sets the lobby state as open to public access.
    /// </summary>
    public void SetLobbyToOpen()
    {
        if (NetworkManagerBehavior.myPlayerNetworking != null)
        {
            if (NetworkManagerBehavior.myPlayerNetworking.isServer)
            {
                if (SteamManager.Initialized)
                {
                    // "Nil" is the value LobbyListingBehavior treats as having no lock.
                    TeldavikSteamLobbyAttempt.singleton.ChangeLobbyPassword("Nil");
                }
                else
                {
                    Debug.LogError("Steam not initialized when attempting to change lobby password");
                    TechLogCanvasBehavior.SetDisplayString("Cannot set password when Steam integration is not enabled", 180);
                }
            }
        }
    }

}
