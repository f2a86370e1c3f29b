/*
 * Drives the online menu's join flow for LAN and Steam games. On start it finds the network
 * manager's components and starts hosting when this machine is the LAN host; LAN clients poll
 * network discovery each frame and pass readable broadcasts to the lobby list. JoinButton checks
 * that a game is selected, checks a Steam lobby password, and sets the shared isBusy flag, which
 * blocks polling and further joins until ClearAllStatics resets it.
 */
using System.Collections.Generic;
using System.Text;
using Steamworks;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class OnlineMenuBehavior : MonoBehaviour
{
    public delegate void OnlineMenuEvents(bool isHost);
    public static event OnlineMenuEvents OnJoinButtonPressedLAN;

    /// <summary>
    /// Static, so it outlives this menu; JoinButton sets it and ClearAllStatics clears it.
    /// </summary>
    public static bool isBusy = false;

    public LANLobbyHandlerBehavior lanLobbyHandler;
    public InputField passwordInputField;

    private NetworkManagerBehavior managerBehavior;
    private NetworkDiscovery myNetworkDiscovery;

    void Start()
    {
        // Requires a NetworkManager to exist when the menu starts.
        managerBehavior = NetworkManager.singleton.GetComponent<NetworkManagerBehavior>();
        myNetworkDiscovery = NetworkManager.singleton.GetComponent<NetworkDiscovery>();

        if (lanLobbyHandler == null)
        {
            lanLobbyHandler = FindObjectOfType<LANLobbyHandlerBehavior>();
        }

        if (NetworkManagerBehavior.LANGame && NetworkManagerBehavior.isLANHost)
        {
            managerBehavior.StartLANHost();
        }
    }

    void Update()
    {
        if (NetworkManagerBehavior.LANGame && !NetworkManagerBehavior.isLANHost && !isBusy)
        {
            ListenForLANLobbies();
        }
    }

    private void ListenForLANLobbies()
    {
        if (myNetworkDiscovery == null || lanLobbyHandler == null || myNetworkDiscovery.broadcastsReceived == null)
        {
            return;
        }

        // Copying and then clearing means each entry now in the table is handled once.
        List<NetworkBroadcastResult> results = new List<NetworkBroadcastResult>(myNetworkDiscovery.broadcastsReceived.Values);
        myNetworkDiscovery.broadcastsReceived.Clear();

        foreach (NetworkBroadcastResult result in results)
        {
            // Broadcasts are decoded as UTF-16; a payload needs at least six |-separated fields,
            // such as a|b|c|d|e|f, to be passed to the lobby list.
            string broadcastData = Encoding.Unicode.GetString(result.broadcastData);
            if (broadcastData.Split('|').Length >= 6)
            {
                lanLobbyHandler.ParseStringToLobbyListing(broadcastData);
            }
            else
            {
                Debug.LogWarning("OnlineMenuBehavior received a LAN broadcast it could not read from " + result.serverAddress);
            }
        }
    }

    public void JoinButton()
    {
        if (isBusy)
        {
            return;
        }

        if (NetworkManagerBehavior.LANGame)
        {
            if (string.IsNullOrEmpty(NetworkManagerBehavior.hostPrivateIP) && string.IsNullOrEmpty(NetworkManagerBehavior.hostPrivateIPv6))
            {
                TechLogCanvasBehavior.SetDisplayString("Select a game to join first", 120);
                return;
            }

            isBusy = true;
            TechLogCanvasBehavior.SetDisplayString("Joining LAN game...", 9999);

            // A subscriber to the LAN join event takes over the join; with none the manager
            // connects directly.
            if (OnJoinButtonPressedLAN != null)
            {
                OnJoinButtonPressedLAN(false);
            }
            else
            {
                managerBehavior.StartClientFromLANLobby();
            }
        }
        else
        {
            // Nil marks that no Steam lobby is selected.
            if (TeldavikSteamLobbyAttempt.selectedLobbySteamID == CSteamID.Nil)
            {
                TechLogCanvasBehavior.SetDisplayString("Select a game to join first", 120);
                return;
            }

            if (TeldavikSteamLobbyAttempt.singleton == null)
            {
                Debug.LogError("TeldavikSteamLobbyAttempt.singleton was null when running OnlineMenuBehavior.JoinButton()");
                return;
            }

            string passwordHash = TeldavikSteamLobbyAttempt.selectedLobbyPassword;
            // An empty stored hash, the text Nil or the SHA-256 hash of Nil all mean no password,
            // so the field is not checked.
            if (!string.IsNullOrEmpty(passwordHash) && passwordHash != "Nil" && passwordHash != TeldavikSteamLobbyAttempt.GetHashSha256("Nil"))
            {
                if (TeldavikSteamLobbyAttempt.GetHashSha256(passwordInputField.text) != passwordHash)
                {
                    TechLogCanvasBehavior.SetDisplayString("Wrong password for this game", 120);
                    return;
                }
                // The plain text is kept in a static on the network manager once the hashes match.
                NetworkManagerBehavior.plainTextLobbyPassForCheck = passwordInputField.text;
            }

            // Set before joining so repeated presses do nothing while the join runs.
            isBusy = true;
            TeldavikSteamLobbyAttempt.singleton.JoinSelectedSteamLobby();
        }
    }

    public static void ClearAllStatics()
    {
        isBusy = false;
        OnJoinButtonPressedLAN = null;
    }
}
