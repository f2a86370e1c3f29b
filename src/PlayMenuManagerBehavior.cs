/*
 * Runs the play menu. On Start it opens the curtain animation, looks up the menu's UI objects by
 * name and hides the join, host, password and network-interface panels. Navigation buttons close
 * the curtains, play the curtain sound and use Invoke to run a matching *Function method one
 * second later, which loads a scene or hands off to NetworkManagerBehavior. Joining and hosting
 * set static flags on NetworkManagerBehavior and TeldavikSteamLobbyAttempt before OnlineMenu is
 * loaded. Online hosting takes two presses: HostONLINE checks readiness, Steam and the lobby name
 * and then shows the password button, and StartOnlineHost schedules HostONLINEFunction. LAN
 * hosting goes through HostLAN, which fills the interface dropdown, and then
 * ConfirmedNetworkInterface.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public partial class PlayMenuManagerBehavior : MonoBehaviour {

    InputField inputIP;
    InputField inputLobbyName;
    InputField inputLanLobbyName;
    InputField inputPassword;
    Dropdown networkInterfaceDropdown;
    Toggle passwordToggle;

    GameObject curtains;
    GameObject joinPanel;
    GameObject hostPanel;
    GameObject hostOnlineButton;
    GameObject passwordButton;
    GameObject PickNetworkInterface;

    public AudioSource curtainSound;

    /// <summary>
    /// Copies of the lobby name and password fields, made by StoreLobbyName and StorePassword and
    /// cleared whenever the host or join panel is opened.
    /// </summary>
    string storedLobbyName;
    string storedPassword;
    /// <summary>
    /// Set from passwordToggle.isOn in SetUsePassword; StartOnlineHost and HostONLINEFunction use
    /// it to decide whether a password is required and copied into the lobby settings.
    /// </summary>
    bool usePassword;

    /// <summary>
    /// Left at its default value if Steam was not initialized when Start ran.
    /// </summary>
    Steamworks.CSteamID mySteamID;

    private void Start()
    {
        curtains = GameObject.Find("Curtains");
        curtains.GetComponent<Animator>().SetBool("open", true);
        curtainSound.Play();

        joinPanel = GameObject.Find("Join-OpenPanel");
        hostPanel = GameObject.Find("Host-OpenPanel");
        hostOnlineButton = GameObject.Find("HostONLINEButton");
        passwordButton = GameObject.Find("HostONLINEPasswordButton");
        PickNetworkInterface = GameObject.Find("PickNetworkInterface");

        inputLanLobbyName = GameObject.Find("HostLanLobbyNameField").GetComponent<InputField>();
        inputLobbyName = GameObject.Find("HostLobbyNameField").GetComponent<InputField>();
        inputPassword = GameObject.Find("HostLobbyPasswordField").GetComponent<InputField>();
        passwordToggle = GameObject.Find("PasswordCheckbox").GetComponent<Toggle>();
        // The dropdown is fetched through its parent before the parent is hidden below.
        networkInterfaceDropdown = PickNetworkInterface.GetComponentInChildren<Dropdown>();

        // The panels are looked up before they are deactivated because GameObject.Find does not
        // return inactive objects; doing it the other way round would leave these fields null.
        joinPanel.SetActive(false);
        hostPanel.SetActive(false);
        passwordButton.SetActive(false);
        PickNetworkInterface.SetActive(false);

        if (SteamManager.Initialized)
        {
            mySteamID = Steamworks.SteamUser.GetSteamID();
        }
        else
        {
            Debug.LogWarning("Steam manager is not initalized. PlayMenuManager could not grab Steam ID.");
        }
    }

    public void BackButton()
    {
        curtains.GetComponent<Animator>().SetBool("open", false);
        curtainSound.Play();
        // The one second delay lets the curtains close before leaving; Invoke finds the method by
        // name, so the string must match it exactly.
        Invoke("BackButtonFunction", 1.0f);
    }

    public void BackButtonFunction()
    {
        // Returning to the main menu goes through NetworkManagerBehavior rather than a direct
        // scene load.
        NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().CallFireOnGameEnd("MainMenu");
    }

    public void CatalogButton()
    {
        curtains.GetComponent<Animator>().SetBool("open", false);
        curtainSound.Play();
        Invoke("CatalogButtonFunction", 1.0f);
    }

    public void CatalogButtonFunction()
    {
        SceneManager.LoadScene("Catalog");
    }

    public void CustomizationButton()
    {
        curtains.GetComponent<Animator>().SetBool("open", false);
        curtainSound.Play();
        Invoke("CustomizationButtonFunction", 1.0f);
    }

    public void CustomizationButtonFunction()
    {
        SceneManager.LoadScene("CustomizationScene");
    }

    public void RelicButton()
    {
        curtains.GetComponent<Animator>().SetBool("open", false);
        curtainSound.Play();
        Invoke("RelicButtonFunction", 1.0f);
    }

    public void RelicButtonFunction()
    {
        SceneManager.LoadScene("RelicMenu");
    }



    /// <summary>
    /// Resets the online host flow to its first step, with the host button shown and the password
    /// button hidden.
    /// </summary>
    public void HostButton()
    {
        joinPanel.SetActive(false);
        hostPanel.SetActive(true);
        passwordButton.SetActive(false);
        hostOnlineButton.SetActive(true);

        storedLobbyName = string.Empty;
        storedPassword = string.Empty;
    }

    public void JoinButton()
    {
        joinPanel.SetActive(true);
        hostPanel.SetActive(false);
        passwordButton.SetActive(false);

        storedLobbyName = string.Empty;
        storedPassword = string.Empty;

        PickNetworkInterface.SetActive(false);

        //Reset NetworkManager bind settings when switching back to joining a game
        NetworkManager.singleton.serverBindToIP = false;
        NetworkManager.singleton.serverBindAddress = null;
    }
    public void JoinLAN()
    {
        curtains.GetComponent<Animator>().SetBool("open", false);
        curtainSound.Play();
        Invoke("JoinLANFunction", 1.0f);
    }

    void JoinLANFunction()
    {
        // Marks this machine as a LAN client, not a host, and starts listening for LAN broadcasts
        // before the menu scene loads.
        NetworkManagerBehavior.LANGame = true;
        NetworkManagerBehavior.isLANHost = false;
        NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().StartListeningForLANBroadcasts();
        // An empty offlineScene stops NetworkManager from switching to that scene by itself when
        // networking stops.
        NetworkManager.singleton.offlineScene = string.Empty;
        SceneManager.LoadSceneAsync("OnlineMenu", LoadSceneMode.Single);
    }

    public void StoreHostIP()
    {
    }

    /// <summary>
    /// Two gates must pass before the curtains close: NetworkManagerBehavior must report
    /// onlineReady, and the local Steam persona must not be offline.
    /// </summary>
    public void JoinONLINE()
    {
        // Ensure resources are initialized before continuing
        if (!NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().onlineReady)
        {
            ReportOnlineReadyError();
        }

        else
        {
            // We're good! Proceed to start lobby
            if (Steamworks.SteamFriends.GetFriendPersonaState(mySteamID) == Steamworks.EPersonaState.k_EPersonaStateOffline)
            {
                TechLogCanvasBehavior.SetDisplayString("Steam is offline. Make sure you're set to 'Online' in Steam.", 120);
            }
            else
            {
                curtains.GetComponent<Animator>().SetBool("open", false);
                curtainSound.Play();
                Invoke("JoinONLINEFunction", 1.0f);
            }
        }
    }

    /// <summary>
    /// Shows a message only when no internet connection has been detected; if onlineReady is false
    /// for any other reason the call shows nothing.
    /// </summary>
    private void ReportOnlineReadyError()
    {
        if (!NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().hasInternetConnection)
        {
            TechLogCanvasBehavior.SetDisplayString("Connection to internet (steampowered.com) has not been detected yet...", 120);
        }
    }

    void JoinONLINEFunction()
    {
        NetworkManagerBehavior.LANGame = false;
        NetworkManagerBehavior.isLANHost = false;
        NetworkManagerBehavior.onlineGame = true;
        NetworkManager.singleton.offlineScene = string.Empty;
        TeldavikSteamLobbyAttempt.lobbyName = null; //TESTING WITHOUT LOBBIES
        SceneManager.LoadSceneAsync("OnlineMenu", LoadSceneMode.Single);
    }

    /// <summary>
    /// Does not start hosting; it opens the interface picker and rebuilds the dropdown from
    /// allPrivateIPs in list order, so dropdown index i names allPrivateIPs[i], which
    /// PickedNetworkInterface relies on.
    /// </summary>
    public void HostLAN()
    {
        hostOnlineButton.SetActive(true);
        passwordButton.SetActive(false);

        if (inputLanLobbyName.text != string.Empty)
        {
            //Selecting LAN network interface
            PickNetworkInterface.SetActive(true);

            //NEW dropdown stuff
            networkInterfaceDropdown.options.Clear();
            List<string> dropOptions = new List<string>();
            foreach (NetworkManagerBehavior.IPNamePair ipPair in NetworkManagerBehavior.allPrivateIPs)
            {
                dropOptions.Add(ipPair.name);
            }
            networkInterfaceDropdown.AddOptions(dropOptions);
        }
        else
        {
            Debug.LogError("INVALID LOBBY NAME! ENTER SOMETHING!");
            TechLogCanvasBehavior.SetDisplayString("You have to name your game!", 120);
            // Setting the open flag keeps the menu visible so the player can type a name.
            curtains.GetComponent<Animator>().SetBool("open", true);
        }
    }

    /// <summary>
    /// Runs one second after ConfirmedNetworkInterface and checks the name again before writing the
    /// LAN host flags and loading the menu scene.
    /// </summary>
    private void HostLANFunction()
    {
        if (inputLanLobbyName.text != string.Empty)
        {
            InsightsLogger.SendCreatedGame(online: false);
            NetworkManagerBehavior.LANLobbyName = inputLanLobbyName.text;
            NetworkManagerBehavior.LANGame = true;
            NetworkManagerBehavior.isLANHost = true;
            SceneManager.LoadSceneAsync("OnlineMenu", LoadSceneMode.Single);
        }
        else
        {
            Debug.LogError("INVALID LOBBY NAME! ENTER SOMETHING!");
            TechLogCanvasBehavior.SetDisplayString("You have to name your game!", 120);
            curtains.GetComponent<Animator>().SetBool("open", true);
        }
    }

    /// <summary>
    /// First step of online hosting; the checks run in order: readiness, then Steam state, then a
    /// non-empty lobby name.
    /// </summary>
    public void HostONLINE()
    {
        if (NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().onlineReady)
        {
            // The || short-circuits, so the persona state is not queried when Steam is not
            // initialized.
            if (!SteamManager.Initialized || Steamworks.SteamFriends.GetFriendPersonaState(mySteamID) == Steamworks.EPersonaState.k_EPersonaStateOffline)
            {
                TechLogCanvasBehavior.SetDisplayString("Steam is offline. Make sure you're set to 'Online' in Steam.", 120);
            }
            else if (inputLobbyName.text != string.Empty)
            {
                ShowPasswordButton();
            }
            else
            {
                Debug.LogError("INVALID LOBBY NAME! ENTER SOMETHING!");
                TechLogCanvasBehavior.SetDisplayString("You have to name your game!", 120);
                curtains.GetComponent<Animator>().SetBool("open", true);
            }
        }
        else
        {
            ReportOnlineReadyError();
        }
    }

    /// <summary>
    /// Runs one second after StartOnlineHost; it writes the static lobby settings, binds the server
    /// address and then loads OnlineMenu synchronously.
    /// </summary>
    private void HostONLINEFunction()
    {
        //Start hosting online crate
        if (inputLobbyName.text != string.Empty)
        {
            Debug.Log("Host Online Game Button successfully pressed!");

            TeldavikSteamLobbyAttempt.lobbyName = inputLobbyName.text;
            // When the toggle is off, neither static password field is written here.
            if (usePassword)
            {
                TeldavikSteamLobbyAttempt.lobbyPassword = inputPassword.text;
                NetworkManagerBehavior.plainTextLobbyPassForCheck = inputPassword.text;
            }

            //Stored in case of falling back onto LAN games
            NetworkManagerBehavior.LANLobbyName = inputLobbyName.text;
            NetworkManagerBehavior.LANGame = false;
            NetworkManagerBehavior.isLANHost = true;
            NetworkManagerBehavior.onlineGame = true;
            NetworkManager.singleton.offlineScene = string.Empty;

            //Look for what is most likely the most used device by users: WiFi (Preferably no VPNs or the like)
            BindBestNetworkAdapter();

            Debug.Log("Lobby name: " + inputLobbyName.text);
            SceneManager.LoadScene("OnlineMenu", LoadSceneMode.Single);
        }
        else
        {
            Debug.LogError("INVALID LOBBY NAME! ENTER SOMETHING!");
            TechLogCanvasBehavior.SetDisplayString("You have to name your game!", 120);
            curtains.GetComponent<Animator>().SetBool("open", true);
        }
    }

    /// <summary>
    /// Filters allPrivateIPs by skipping Tunnel interfaces, names containing any listed substring,
    /// and entries with a null IP, then binds the server to the first entry left. For example, with
    /// a VPN adapter listed before a Wi-Fi adapter, the VPN one is skipped and the Wi-Fi IP is
    /// bound. If nothing is left, the bind settings are not changed here; JoinButton is where they
    /// are reset.
    /// </summary>
    private void BindBestNetworkAdapter()
    {
        //Pick a list to store the optimal IP pairs and try to find the optimal WiFi adapter
        var optimalIPs = new List<NetworkManagerBehavior.IPNamePair>();
        if (NetworkManagerBehavior.allPrivateIPs.Count > 0)
        {
            // Try to only pick out NICs that we think might be the only real option (excluding certain 'tunnel' devices that we know wouldn't work)
            foreach (var ipPair in NetworkManagerBehavior.allPrivateIPs)
            {
                if (ipPair.interfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Tunnel)
                {
                    Debug.LogWarning("Possible host network interface skipped due to being a tunnel: " + ipPair.name);
                    continue;
                }

                // Uppercasing makes the checks case-insensitive, so "VirtualBox Host-Only" matches
                // "VIRTUALBOX".
                var upperName = ipPair.name.ToUpper(); //easiest way to check if it has substrings w/o funky index numbers
                if (upperName.Contains("EVOLV") ||
                    upperName.Contains("HAMACH") ||
                    upperName.Contains("VIRTUALBOX") ||
                    upperName.Contains("VMWARE") ||
                    upperName.Contains("VPN") ||
                    upperName.Contains("TUNNG"))
                {
                    Debug.LogWarning("PlayMenuManagerBehavior excluded the following network device when attempting to bind host to IP: " + upperName + " whose type is: " + ipPair.interfaceType.ToString());
                    continue;
                }
                
                if (ipPair.ip != null)
                {
                    Debug.Log("PlayMenuManagerBehavior added the following network device to the host bind IP list: " + upperName + " whose type is: " + ipPair.interfaceType.ToString());
                    optimalIPs.Add(ipPair);
                }
            }

            if (optimalIPs.Count > 0)
            {
                if (optimalIPs.Count == 1)
                {
                    Debug.Log("Found ONE optimal IP to bind to for host! IP used is: " + optimalIPs[0].ip + " whose interface name is: " + optimalIPs[0].name);
                }
                else
                {
                    // With several candidates, the first one in allPrivateIPs order is used.
                    Debug.LogWarning("Found MULTIPLE optimal IPs to bind to for host! IP used is: " + optimalIPs[0].ip + " whose interface name is: " + optimalIPs[0].name);
                }
                NetworkManager.singleton.serverBindToIP = true;
                NetworkManager.singleton.serverBindAddress = optimalIPs[0].ip;
            }
            else
            {
                Debug.LogError("Failed to find an optimal network adapter for host! Other players may not be able to join.");
            }
        }
        else
        {
            Debug.LogError("NetworkManager list of network adapters was empty! Server was not bound to an IP!");
        }
    }

    public void HostPickedNetworkInterface()
    {
    }

    public void SetUsePassword(bool newValue)
    {
        // The newValue argument is ignored; the state is read straight from the toggle.
        usePassword = passwordToggle.isOn;
        Text displayText = inputPassword.placeholder.GetComponent<Text>();
        if (usePassword)
        {
            // Both branches clear the typed text and the stored password, so switching the toggle
            // always starts from an empty password.
            inputPassword.interactable = true;
            displayText.text = "TYPE PASSWORD HERE";
            inputPassword.text = string.Empty;
            storedPassword = string.Empty;
            StorePassword();
        }
        else
        {
            inputPassword.interactable = false;
            displayText.text = "PASSWORD DISABLED";
            inputPassword.text = string.Empty;
            storedPassword = string.Empty;
            StorePassword();
        }
    }

    /// <summary>
    /// Second step of online hosting: saves the lobby name and replaces the host button with the
    /// password button.
    /// </summary>
    public void ShowPasswordButton()
    {
        StoreLobbyName();
        hostOnlineButton.SetActive(false);
        passwordButton.SetActive(true);
    }

    /// <summary>
    /// A password is required only while the toggle is on; an empty field with the toggle off goes
    /// straight to hosting.
    /// </summary>
    public void StartOnlineHost()
    {
        //If password toggle enabled but nothing typed
        if (usePassword && string.IsNullOrEmpty(inputPassword.text))
        {
            TechLogCanvasBehavior.SetDisplayString("No password set", 120);
            Debug.LogError("INVALID PASSWORD! ENTER SOMETHING!");
        }

        //If we're in the clear, start game
        else
        {
            InsightsLogger.SendCreatedGame(online: true);
            // Locks the password field so it cannot change during the one second before
            // HostONLINEFunction reads it.
            inputPassword.interactable = false;
            curtains.GetComponent<Animator>().SetBool("open", false);
            curtainSound.Play();
            TechLogCanvasBehavior.SetDisplayString("Loading adventure...", 99999);
            Invoke("HostONLINEFunction", 1.0f);
        }
    }

    public void StoreLobbyName()
    {
        storedLobbyName = inputLobbyName.text;
    }

    public void StorePassword()
    {
        storedPassword = inputPassword.text;
    }

    public void EnterCheckHostLAN()
    {
        // Only a Return or keypad Enter press in this frame triggers hosting; calls in any other
        // frame do nothing.
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            HostLAN();
        }
    }

    public void EnterCheckHostOnline()
    {
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            HostONLINE();
        }
    }

    public void EnterCheckPassword()
    {
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            StartOnlineHost();
        }
    }
    public void PickedNetworkInterface(int listPosition)
    {
        // Only logs the choice; an index outside allPrivateIPs would throw here.
        Debug.Log("Picked list position " + listPosition + " which corresponds to interface " + NetworkManagerBehavior.allPrivateIPs[listPosition].name);
    }

    /// <summary>
    /// Hides the picker, closes the curtains and runs HostLANFunction one second later.
    /// </summary>
    public void ConfirmedNetworkInterface()
    {
        PickNetworkInterface.SetActive(false);
        curtains.GetComponent<Animator>().SetBool("open", false);
        curtainSound.Play();
        TechLogCanvasBehavior.SetDisplayString("Loading adventure...",99999);
        Invoke("HostLANFunction", 1.0f);
    }
}
