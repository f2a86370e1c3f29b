/*
 * Each instance is one row in the online lobby list. Update copies the row's public string fields
 * into its Text components every frame. Selecting a row that isn't full stores its Steam lobby ID
 * and password in TeldavikSteamLobbyAttempt's static selection and enables the row's Button; a
 * full row clears that selection and disables the button. A second left-click soon after the first
 * joins through the menu's JoinButton.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.Networking.Types;
using UnityEngine.Networking.Match;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using Steamworks;

public class LobbyListingBehavior : MonoBehaviour {
    public Text lobbyNameText;
    public Text lobbyPlayersText;
    public Text lobbyPingText;
    public Text lobbySubmarineText;
    public Image lockImage;
    public Image customGameImage;

    public string lobbyName;
    public string numPlayersString;
    public string pingString;
    public string lobbyPassword;

    public string currentScene;
    public string submarineScene;
    public string customGame;
    public string awakenedMode;
    public CSteamID myLobbyID;

    public bool selected = false;
    private static float doubleClick_time = 0.25f;  // Time in seconds that you have to hit the object again in order for the both clicks to be detected as a double click
    float lastClicked = 0f;

    private Button myButton;

    private OnlineMenuBehavior menuBehavior;

    void Awake()
    {
        // Looked up by object name in Awake, so the double-click join in Update can reach the
        // menu.
        menuBehavior = GameObject.Find("OnlineMenuCanvas").GetComponent<OnlineMenuBehavior>();
    }
    // Use this for initialization
    void Start ()
    {
        myButton = GetComponent<Button>();

        //"Nil" no lock, check if password is empty or matches the empty-password hash
        if (string.IsNullOrEmpty(lobbyPassword) || lobbyPassword == "Nil" || lobbyPassword == TeldavikSteamLobbyAttempt.GetHashSha256("Nil"))
        {
            // The lock icon stays visible for any other password value, so only password-protected
            // lobbies show it.
            lockImage.gameObject.SetActive(false);
        }

    }
	
	// Update is called once per frame
	void Update ()
    {
        lobbyNameText.text = Censor.CensorString(lobbyName);
        lobbyPlayersText.text = numPlayersString;
        lobbyPingText.text = pingString;
        // Only the text before the first underscore is shown: "A_B" displays "A", and a name with
        // no underscore is shown whole.
        lobbySubmarineText.text = submarineScene.Split('_')[0];
        // The flag is compared as text, so only the exact string "True" shows the custom-game
        // icon.
        customGameImage.gameObject.SetActive(customGame == "True");

        // The mouse check is global, so a left press anywhere counts; the selected flag and the
        // button state decide whether this row acts.
        if (Input.GetMouseButtonDown(0))
        {
            // lastClicked moves only when a press is not a double click. With presses at 1.0 s and
            // 1.2 s, the gap of 0.2 is under 0.25, so it counts as a double click; a third press
            // at 1.3 s measures 0.3 from 1.0 and starts a new pair.
            if (Time.time - lastClicked < doubleClick_time)
            {
                // A full lobby is recognised only by the exact text "4/4".
                if (selected && numPlayersString != "4/4" && myButton.interactable && !OnlineMenuBehavior.isBusy)
                {
                    menuBehavior.JoinButton();
                }
            }
            else
            {
                lastClicked = Time.time;
            }
        }
    }

    //my old, alternative code for the Join button
    public void OnPointerClick(PointerEventData pd)
    {
        if (!OnlineMenuBehavior.isBusy)
        {
            if (numPlayersString != "4/4")
            {
                selected = true;
                TeldavikSteamLobbyAttempt.selectedLobbySteamID = myLobbyID;
                TeldavikSteamLobbyAttempt.selectedLobbyPassword = lobbyPassword;
                EnableJoinButton();
                if (pd.clickCount >= 2)
                {
                    Debug.Log("working");
                }
            }
            else
            {
                TeldavikSteamLobbyAttempt.selectedLobbySteamID = CSteamID.Nil;
                TeldavikSteamLobbyAttempt.selectedLobbyPassword = string.Empty;
                DisableJoinButton();
            }
        }
    }

    public void OnSelected()
    {
        if (!OnlineMenuBehavior.isBusy)
        {
            if (numPlayersString != "4/4")
            {
                selected = true;
                TeldavikSteamLobbyAttempt.selectedLobbySteamID = myLobbyID;
                TeldavikSteamLobbyAttempt.selectedLobbyPassword = lobbyPassword;
                EnableJoinButton();
            }
            else
            {
                TeldavikSteamLobbyAttempt.selectedLobbySteamID = CSteamID.Nil;
                TeldavikSteamLobbyAttempt.selectedLobbyPassword = string.Empty;
                DisableJoinButton();
            }
        }
    }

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
