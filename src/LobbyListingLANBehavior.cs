/*
 * Each instance is one row in the LAN join list. Update refreshes its texts and counts timeToLive
 * down by frame time. Once the timer runs out, the row's button is disabled on every frame.
 * Selecting a row that isn't full copies the host's addresses and scenes into
 * NetworkManagerBehavior's statics for joining; a full row nulls them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Networking.Types;
using UnityEngine.Networking.Match;
using UnityEngine.Analytics;

/// <summary>
/// Behavior for each lobby listing in the LAN join tab
/// </summary>
public class LobbyListingLANBehavior : MonoBehaviour {

    private OnlineMenuBehavior onlineMenu;
    public LANLobbyHandlerBehavior myLobbyHandler;

    public Text lobbyNameText;
    public Text lobbyPlayersText;
    public Text lobbySubText;
    public Text lobbyPingText;


    public string lobbyName;
    public string numPlayersString;
    public string pingString;
    public string IPString;
    public string IPv6String;

    public string hostCurrentScene;
    public string hostSubScene;

    public bool selected = false;

    /// <summary>
    /// Seconds before the row stops being joinable. Because the field is public, setting it above
    /// zero again keeps the row usable.
    /// </summary>
    public float timeToLive = 5;

    private Button myButton;

    // Use this for initialization
    void Start()
    {
        myButton = GetComponent<Button>();
    }

    // Update is called once per frame
    void Update()
    {
        lobbyNameText.text = Censor.CensorString(lobbyName);
        lobbyPlayersText.text = numPlayersString;
        // Shows the host submarine scene up to its first underscore; "A_B" gives "A".
        lobbySubText.text = hostSubScene.Split('_')[0];
        lobbyPingText.text = pingString;


        if (timeToLive > 0)
        {
            timeToLive -= Time.deltaTime;
        }
        else
        {
            // This runs on every frame after expiry, so a button enabled by OnSelected stays
            // enabled for at most one more frame.
            DisableJoinButton();
        }
    }

    //Called by LobbyControllerBehavior's list buttons
    public void OnSelected()
    {
        if (numPlayersString != "4/4")
        {
            selected = true;
            EnableJoinButton();
            NetworkManagerBehavior.hostPrivateIP = IPString;
            NetworkManagerBehavior.hostPrivateIPv6 = IPv6String;
            NetworkManagerBehavior.currentScene = hostCurrentScene;
            NetworkManagerBehavior.submarineScene = hostSubScene;
            Debug.Log("Setting NetworkManager currentScene to " + hostCurrentScene);
            Debug.Log("Setting NetworkManager submarineScene to " + hostSubScene);
        }
        else
        {
            // Nulling these means a later join finds no host address or scene from this full row.
            NetworkManagerBehavior.hostPrivateIP = null;
            NetworkManagerBehavior.hostPrivateIPv6 = null;
            NetworkManagerBehavior.currentScene = null;
            NetworkManagerBehavior.submarineScene = null;
            DisableJoinButton();
        }
    }

    //called by LobbyControllerBehavior's list buttons
    public void OnDeselected()
    {
    }

    //Enabling the 'Join' button
    public void EnableJoinButton()
    {
        myButton.interactable = true;
    }

    //Disabling the 'Join' button
    public void DisableJoinButton()
    {
        myButton.interactable = false;
    }
}
