/*
 * Drives the in-game player list. Each frame Update reads the Steam-name toggle and makes a
 * TabCanvasPlayerListing for each player object in NetworkManagerBehavior.allPlayersInGame that
 * has no row yet. It then refreshes the rows whose player still exists and deletes the others.
 * Each row instantiates its own text and button objects under the shared column panels held here,
 * so one player's row is spread across several panels. The other public methods back the lock and
 * password controls, which change the lobby password, and kicking, which sends a brig request.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class TabCanvasBehavior : MonoBehaviour
{
    /// <summary>
    /// Rows are matched to players by object reference. A row whose player object has been
    /// destroyed is removed on the next Update.
    /// </summary>
    public List<TabCanvasPlayerListing> playerListings;

    /// <summary>
    /// This is copied from steamNameToggle every frame, so any value set elsewhere is overwritten.
    /// Rows read it to choose which name to show.
    /// </summary>
    public bool displaySteamNames;
    public Toggle steamNameToggle;

    public Toggle lockGameToggle;
    public InputField passwordInputField;

    public KickPopupBehavior kickPopupBehav;
    /// <summary>
    /// kickPopup and kickPopupBehav are only held here; no method in this class reads them.
    /// </summary>
    public GameObject kickPopup;
    public GameObject passwordPanel;

    public GameObject textPrefab;
    public GameObject brigButtonPrefab;
    public GameObject kickButtonPrefab;
    public GameObject muteButtonPrefab;
    public GameObject namesPanel;
    public GameObject loadoutPanel;
    public GameObject healthPanel;
    public GameObject pingPanel;
    public GameObject brigPanel;
    public GameObject kickPanel;
    public GameObject mutePanel;

    /// <summary>
    /// Replaces any inspector-assigned list with an empty one and hides the password panel until
    /// the lock toggle opens it.
    /// </summary>
    void Start()
    {
        playerListings = new List<TabCanvasPlayerListing>();
        passwordPanel.SetActive(false);
    }
       
    void Update()
    {
        displaySteamNames = steamNameToggle.isOn;

        // Don't let the player toggle the passowrd option unless they are the host and the used the Steam option to host
        lockGameToggle.interactable = (NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer && !NetworkManagerBehavior.LANGame);


        // Add player listings for new players
        if (NetworkManagerBehavior.allPlayersInGame.Count > 0)
        {
            // Each player is compared by reference against every row, so a player listed twice in
            // allPlayersInGame still gets only one row.
            foreach (GameObject iPlayer in NetworkManagerBehavior.allPlayersInGame)
            {
                bool alreadyMade = false;
                if (playerListings.Count > 0)
                {
                    foreach (TabCanvasPlayerListing iListing in playerListings)
                    {
                        if (iPlayer == iListing.playerObj)
                        {
                            alreadyMade = true;
                            break;
                        }
                    }
                }

                if (!alreadyMade)
                {
                    // The new row has no UI yet. Its text and buttons are created by
                    // UpdateListingInfo later in this same Update.
                    TabCanvasPlayerListing myNewListing = new TabCanvasPlayerListing();
                    myNewListing.playerObj = iPlayer;
                    myNewListing.tabCanvas = this;

                    playerListings.Add(myNewListing);

                    Debug.Log("Created player listing in tab canvas.");
                }

            }

        }


        // Update player listings
        if (playerListings.Count > 0)
        {
            // Removals are collected first and applied afterwards, because removing from
            // playerListings while foreach walks it would throw.
            List<TabCanvasPlayerListing> toRemove = new List<TabCanvasPlayerListing>();

            foreach (TabCanvasPlayerListing iListing in playerListings)
            {
                // A destroyed Unity object compares equal to null, so a player who has left takes
                // the delete branch.
                if (iListing.playerObj != null)
                {
                    iListing.UpdateListingInfo();
                }
                else
                {
                    iListing.DeletePlayerListing();
                    toRemove.Add(iListing);
                    Debug.Log("Removed player listing from tab canvas.");
                }
            }

            if (toRemove.Count > 0)
            {
                foreach (TabCanvasPlayerListing iToRemove in toRemove)
                {
                    playerListings.Remove(iToRemove);
                }
            }

        }
        
    }
    

    public partial class TabCanvasPlayerListing
    {
        public TabCanvasBehavior tabCanvas;
        public GameObject playerObj;

        /// <summary>
        /// These UI objects are parented to the canvas panels, not to the row, so
        /// DeletePlayerListing has to destroy each one separately.
        /// </summary>
        private GameObject nameTextObj, itemTextObj, healthTextObj, pingTextObj, brigIcon, muteIcon, kickIcon;

        public string playerName, playerSteamName, PlayerItem1, PlayerItem2;
        public int playerHealth, playerMaxHealth, ping;

        /// <summary>
        /// Each check lets a row be deleted before all of its parts exist, for example buttons that
        /// are only made on the server.
        /// </summary>
        public void DeletePlayerListing ()
        {
            if (nameTextObj != null)
            {
                GameObject.Destroy(nameTextObj);
            }

            if (itemTextObj != null)
            {
                GameObject.Destroy(itemTextObj);
            }

            if (healthTextObj != null)
            {
                GameObject.Destroy(healthTextObj);
            }

            if (pingTextObj != null)
            {
                GameObject.Destroy(pingTextObj);
            }

            if (brigIcon != null)
            {
                GameObject.Destroy(brigIcon);
            }

            if (muteIcon != null)
            {
                GameObject.Destroy(muteIcon);
            }

            if (kickIcon != null)
            {
                GameObject.Destroy(kickIcon);
            }

        }

        /// <summary>
        /// Does nothing until the player has a PlayerIdentification, so a row can exist with no UI.
        /// Otherwise it copies the identity fields, creates each text or button the first time, and
        /// rewrites the texts on every call.
        /// </summary>
        public void UpdateListingInfo ()
        {
            if (playerObj != null && playerObj.GetComponent<PlayerIdentification>() != null)
            {
                PlayerIdentification identScript = playerObj.GetComponent<PlayerIdentification>();
                VoiceChatBehavior voiceScript = playerObj.GetComponent<VoiceChatBehavior>();

                playerName = identScript.playerName;
                playerSteamName = identScript.playerSteamName;
                PlayerItem1 = identScript.item1.ToString();
                PlayerItem2 = identScript.item2.ToString();
                playerHealth = identScript.health;
                playerMaxHealth = identScript.maxHealth;
                ping = identScript.ping;


                // Name
                if (nameTextObj == null)
                {
                    // Passing false places the text relative to its panel rather than keeping the
                    // prefab's world position.
                    nameTextObj = (GameObject)GameObject.Instantiate(tabCanvas.textPrefab, tabCanvas.namesPanel.transform, false);
                }

                Text textObj = nameTextObj.GetComponent<Text>();

                // displaySteamNames is read every frame, so changing the toggle switches every
                // row's name on the next Update.
                if (tabCanvas.displaySteamNames)
                {
                    textObj.text = playerSteamName;
                }
                else
                {
                    textObj.text = playerName;
                }
                


                // Items
                if (itemTextObj == null)
                {
                    itemTextObj = (GameObject)GameObject.Instantiate(tabCanvas.textPrefab, tabCanvas.loadoutPanel.transform, false);
                }

                Text textItemObj = itemTextObj.GetComponent<Text>();
                textItemObj.text = PlayerItem1 + "/" + PlayerItem2;


                // Health
                if (healthTextObj == null)
                {
                    healthTextObj = (GameObject)GameObject.Instantiate(tabCanvas.textPrefab, tabCanvas.healthPanel.transform, false);
                }

                Text textHealthObj = healthTextObj.GetComponent<Text>();
                // For example, health 75 and max 100 display as 75/100.
                string healthString = playerHealth.ToString() + "/" + playerMaxHealth.ToString();

                textHealthObj.text = healthString;


                // Ping
                if (pingTextObj == null)
                {
                    pingTextObj = (GameObject)GameObject.Instantiate(tabCanvas.textPrefab, tabCanvas.pingPanel.transform, false);
                }

                Text pingTextObjScript = pingTextObj.GetComponent<Text>();
                pingTextObjScript.text = ping.ToString();

                // Brig and kick buttons are only created while the local player is the server.
                // Once created, they are never removed while the row exists.
                if (NetworkManagerBehavior.myPlayerNetworking.isServer)
                {
                    // Brig Button
                    if (brigIcon == null)
                    {
                        brigIcon = (GameObject)GameObject.Instantiate(tabCanvas.brigButtonPrefab, tabCanvas.brigPanel.transform, false);

                        BrigButtonBehavior brigScript = brigIcon.GetComponent<BrigButtonBehavior>();
                        brigScript.myPlayer = this.playerObj;
                    }


                    // Kick Button
                    if (kickIcon == null && tabCanvas.kickButtonPrefab != null)
                    {
                        kickIcon = (GameObject)GameObject.Instantiate(tabCanvas.kickButtonPrefab, tabCanvas.kickPanel.transform, false);

                        KickButtonBehavior kickScript = kickIcon.GetComponent<KickButtonBehavior>();
                        kickScript.myPlayer = this.playerObj;
                        kickScript.tabCanvasBehavior = this.tabCanvas;
                    }

                }



                // Mute Button
                if (muteIcon == null && tabCanvas.muteButtonPrefab != null)
                {
                    muteIcon = (GameObject)GameObject.Instantiate(tabCanvas.muteButtonPrefab, tabCanvas.mutePanel.transform, false);

                    MuteButtonBehavior muteScript = muteIcon.GetComponent<MuteButtonBehavior>();
                    muteScript.myPlayer = this.playerObj;
                }
                

            }

        }

    }
    

    public void ToggleSteamNames(bool newValue)
    {
    }
    
    /// <summary>
    /// Turning the lock toggle on opens the password panel to collect a password. Turning it off
    /// clears the password right away through SetGameOpen.
    /// </summary>
    public void LockGameButton ()
    {
        if (lockGameToggle.isOn)
        {
            passwordPanel.SetActive(true);
        }
        else
        {
            SetGameOpen();
        }
    }


    public void SetPassword ()
    {
        // The panel is closed first, so it hides even when setting the password fails. An empty
        // field leaves the lobby password unchanged and leaves the toggle on.
        passwordPanel.SetActive(false);

        if (SteamManager.Initialized)
        {
            string pw = passwordInputField.text;
            if (!string.IsNullOrEmpty(pw))
            {
                TeldavikSteamLobbyAttempt.singleton.ChangeLobbyPassword(passwordInputField.text);
            }
            else
            {
                Debug.LogError("Attempted to set game password to null or empty string!");
                TechLogCanvasBehavior.SetDisplayString("Password cannot be empty", 120);
            }
        }
        else
        {
            Debug.LogError("SteamManager was not initialized when attempting to write host password mid-game");
            TechLogCanvasBehavior.SetDisplayString("Password setting is only available when Steam integration is initialized.", 180);
        }
    }

    public void SetGameOpen ()
    {
        passwordPanel.SetActive(false);

        if (SteamManager.Initialized)
        {
            // Use default, which is no password.
            TeldavikSteamLobbyAttempt.singleton.ChangeLobbyPassword("Nil");
        }
        else
        {
            Debug.LogError("SteamManager was not initialized when attempting to write host password mid-game");
            TechLogCanvasBehavior.SetDisplayString("Password setting is only available when Steam integration is initialized.", 180);
        }
    }
    
    /// <summary>
    /// Closes the panel and inverts the lock toggle, which returns it to off when the panel was
    /// opened by switching it on.
    /// </summary>
    public void CancelButton ()
    {
        passwordPanel.SetActive(false);
        lockGameToggle.isOn = !lockGameToggle.isOn;
    }

    /// <summary>
    /// Only objects with a MoveCharacter component are kicked. The kick goes through the local
    /// player's networking as a brig request carrying the values 1 and true and the message.
    /// </summary>
    public void KickPlayer(GameObject kickMe, string message)
    {
        if (kickMe.GetComponent<MoveCharacter>() != null)
        {
            NetworkManagerBehavior.myPlayerNetworking.CallRpcRequestPlayerToBrig(kickMe, 1, true, message);
        }
    }
}
