/*
 * Updates the lobby start button every frame from static state. Before the game starts, the LAN
 * host's button is usable only when all lobby players are ready, and it then shows its image
 * instead of text. Clients always get a disabled button with a waiting message. Once gameStarting
 * is set, the button locks and shows the countdown, and the host sends the start event once.
 */
using UnityEngine;
using UnityEngine.UI;

public class LobbyMenuStartButtonBehavior : MonoBehaviour {
    private Button myButton;
    public Text myText;
    public Image myImage;

    /// <summary>
    /// Keeps InsightsLogger.SendStartedGame to one call per instance.
    /// </summary>
    private bool loggedStart = false;
	// Use this for initialization
	void Start () {
        myButton = GetComponent<Button>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        //if we are host and hitting the start button
        if (!LobbyManagerBehavior.gameStarting)
        {
            //for hosts
            if (NetworkManagerBehavior.isLANHost)
            {
                bool val = NetworkManagerBehavior.allLobbyPlayersReady;

                myButton.interactable = val;
                if (myButton.interactable)
                {
                    myText.enabled = false;
                    myImage.enabled = true;
                }
                else
                {
                    // This branch doesn't set the text, so it shows whatever string the Text
                    // already held.
                    myText.enabled = true;
                    myImage.enabled = false;
                }
            }
            //for clients
            else
            {
                myText.enabled = true;
                myButton.interactable = false;
                myText.text = "Waiting for host to start...";
                myImage.enabled = false;
            }
        }
        else ///start game hit
        {
            // && binds tighter than ||, so this reads: not yet logged, and either the local player
            // networking is the server or this is the LAN host.
            if (!loggedStart && (NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer || NetworkManagerBehavior.isLANHost))
            {
                InsightsLogger.SendStartedGame();
                loggedStart = true;
            }
            myButton.interactable = false;
            myText.enabled = true;
            myText.text = LobbyManagerBehavior.countdown.ToString();

            myImage.enabled = false;
        }
    }
}
