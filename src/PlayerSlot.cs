/*
 * Drives one lobby slot. The slot shows a human player's name, a bot or an empty slot, and shows
 * or hides the host-only bot, undo, kick and mute controls to match. On enable it hides the
 * optional controls and polls until the local player's networking reports server or client; after
 * that, LateUpdate rebuilds the slot every frame from myPlayer. The host can add or remove a bot
 * at buttonIndex and pick its item through the bot-type panel, while non-host clients mirror the
 * bot's item in the bot-type button's sprite from Update. buttonIndex selects which of the eight
 * playerObj fields of the player listings handler this slot reads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public partial class PlayerSlot : MonoBehaviour
{
    public Button botButton;
    public Button undoButton;
    public Button kickButton;
    public Button slotButton;
    public Toggle muteButton;
    Image myImage;
    public Sprite[] slotSprites;
    public Sprite[] botTypeSprites;
    public Text playerText;
    public GameObject myPlayer;
    public GameObject myBotTypeButton;
    public GameObject myBotTypePanel;
    public GameObject botPrefab;

    /// <summary>
    /// Slot number 0 to 7; the default -1, or any other value, makes GetBotFromIndex return null.
    /// </summary>
    public int buttonIndex = -1;

    /// <summary>
    /// Set once by WaitForIsServer; LateUpdate and the bot add and remove methods read only this
    /// cached value.
    /// </summary>
    bool isServerOrig = false;
    public bool determinedIfServer = false;

    /// <summary>
    /// Cached by Update on non-host clients; while it is null the lookup is retried every frame.
    /// </summary>
    NPC_Module_AI myNpcAI;

    private Image myBotTypeButtonImage;

    LobbyManagerBehavior lobbyBehavior;

    void OnEnable()
    {
        // The coroutine runs up to its first yield right here, so an already-known server or
        // client state is captured immediately.
        StartCoroutine(WaitForIsServer());
        myImage = GetComponent<Image>();

        // The optional controls start hidden; LateUpdate shows the ones that apply once the server
        // state is known.
        myBotTypeButton.SetActive(false);
        myBotTypePanel.SetActive(false);
        kickButton.gameObject.SetActive(false);
        muteButton.gameObject.SetActive(false);

        lobbyBehavior = GetComponentInParent<LobbyManagerBehavior>();
    }

    void Update()
    {
        // Only non-host clients mirror the bot's item here; the host sets it through the BotType
        // methods.
        if (NetworkManagerBehavior.myPlayerNetworking != null && !NetworkManagerBehavior.myPlayerNetworking.isServer && GameControllerBehavior.playerListingsHandler != null)
        {
            if (myNpcAI == null)
            {
                GameObject npcObj = GetBotFromIndex();
                if (npcObj != null)
                {
                    myNpcAI = npcObj.GetComponent<NPC_Module_AI>();
                }
                // The image is fetched together with the AI lookup, so it is in place before the
                // else branch uses it.
                myBotTypeButtonImage = myBotTypeButton.GetComponent<Image>();
            }
            else
            {
                int spriteIndex = 0;
                // Only three items map to their own sprites; any other item keeps index 0.
                switch (myNpcAI.myItem)
                {
                    case ItemType.pipeWrench:
                        spriteIndex = 0;
                        break;
                    case ItemType.pirateSword:
                        spriteIndex = 1;
                        break;
                    case ItemType.healthKit:
                        spriteIndex = 2;
                        break;
                }

                myBotTypeButtonImage.sprite = botTypeSprites[spriteIndex];

            }
        }
    }

    void LateUpdate()
    {
        // Nothing changes until the server state is known. A player with PlayerIdentification is
        // shown as a human, one without it as a bot, and a null player as an empty slot.
        bool isServer = isServerOrig;
        if (determinedIfServer)
        {
            // Non-hosts never see the bot and undo buttons.
            if (!isServer)
            {
                botButton.interactable = false;
                undoButton.interactable = false;
                botButton.gameObject.SetActive(false);
                undoButton.gameObject.SetActive(false);
            }
            if (myPlayer != null)
            {
                PlayerIdentification identificationScript = myPlayer.GetComponent<PlayerIdentification>();
                if (identificationScript != null)
                {
                    // The Steam name is preferred when set; otherwise the in-game name is shown.
                    if (!string.IsNullOrEmpty(identificationScript.playerSteamName))
                    {
                        playerText.text = identificationScript.playerSteamName;
                        myImage.sprite = slotSprites[0]; // Humman Player Icon
                    }
                    else
                    {
                        playerText.text = identificationScript.playerName;
                        myImage.sprite = slotSprites[0]; // Humman Player Icon
                    }

                    if (isServer)
                    {
                        botButton.interactable = false;
                        undoButton.interactable = false;
                        botButton.gameObject.SetActive(false);
                        undoButton.gameObject.SetActive(false);
                    }
                }
                else
                {

                    // A player object lacking PlayerIdentification is treated as a bot.
                    playerText.text = "Crew Bot";
                    myImage.sprite = slotSprites[1]; // Bot Icon
                    myBotTypeButton.SetActive(true);

                    // For a bot the host gets undo (remove) instead of add, and kick and mute are
                    // hidden because PlayerPanelSelect offers them only for the human icon.
                    if (isServer)
                    {
                        botButton.interactable = false;

                        undoButton.interactable = true;

                        botButton.gameObject.SetActive(false);
                        undoButton.gameObject.SetActive(true);


                        kickButton.interactable = false;
                        muteButton.interactable = false;

                        kickButton.gameObject.SetActive(false);
                        muteButton.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                playerText.text = "Player Slot";
                myImage.sprite = slotSprites[2];

                // An empty slot offers the host the add-bot button.
                if (isServer)
                {
                    botButton.interactable = true;

                    undoButton.interactable = false;

                    botButton.gameObject.SetActive(true);
                    undoButton.gameObject.SetActive(false);

                    kickButton.interactable = false;
                    muteButton.interactable = false;

                    kickButton.gameObject.SetActive(false);
                    muteButton.gameObject.SetActive(false);
                }
            }
        }
    }

    IEnumerator WaitForIsServer()
    {
        // Checked once per frame until the player networking reports either role; the loop then
        // ends without a further yield.
        while (!determinedIfServer)
        {
            if (NetworkManagerBehavior.myPlayerNetworking != null)
            {
                if (NetworkManagerBehavior.myPlayerNetworking.isServer || NetworkManagerBehavior.myPlayerNetworking.isClient)
                {
                    determinedIfServer = true;
                    isServerOrig = NetworkManagerBehavior.myPlayerNetworking.isServer;
                }
            }

            if (!determinedIfServer)
            {
                yield return null;
            }
        }
    }


    public void AddBotToGame()
    {
        // Host only; the request goes through the local player's networking component with this
        // slot's index.
        if (isServerOrig)
        {
            NetworkManagerBehavior.myPlayerNetworking.AddBotToGame(botPrefab, buttonIndex);
        }
    }

    public void RemoveBotFromGame()
    {
        if (isServerOrig)
        {
            if (myPlayer != null)
            {
                NetworkManagerBehavior.myPlayerNetworking.RemoveBotFromGame(myPlayer, buttonIndex);
            }
        }

        // The bot-type button and panel are hidden on whichever client calls this, host or not.
        myBotTypeButton.SetActive(false);
        CloseBotTypePanel();
    }

    public void OpenBotTypePanel()
    {
        myBotTypePanel.SetActive(true);
    }

    public void CloseBotTypePanel()
    {
        myBotTypePanel.SetActive(false);
    }

    /// <summary>
    /// BotType1 to BotType5 differ only in item and sprite index: 0 pipe wrench, 1 pirate sword, 2
    /// health kit, 3 translation book, 4 phonograph. The button sprite and panel update even when
    /// no bot is found.
    /// </summary>
    public void BotType1()
    {
        var tmpObj = GetBotFromIndex();
        if (tmpObj != null)
        {
            var botNet = tmpObj.GetComponent<NPC_Module_AI>();
            if (botNet != null)
            {
                botNet.SetWeapon(ItemType.pipeWrench);
            }
        }

        myBotTypeButton.GetComponent<Image>().sprite = botTypeSprites[0];
        CloseBotTypePanel();
    }

    public void BotType2()
    {
        var tmpObj = GetBotFromIndex();
        if (tmpObj != null)
        {
            var botNet = tmpObj.GetComponent<NPC_Module_AI>();
            if (botNet != null)
            {
                botNet.SetWeapon(ItemType.pirateSword);
            }
        }

        myBotTypeButton.GetComponent<Image>().sprite = botTypeSprites[1];
        CloseBotTypePanel();
    }

    public void BotType3()
    {
        var tmpObj = GetBotFromIndex();
        if (tmpObj != null)
        {
            var botNet = tmpObj.GetComponent<NPC_Module_AI>();
            if (botNet != null)
            {
                botNet.SetWeapon(ItemType.healthKit);
            }
        }

        myBotTypeButton.GetComponent<Image>().sprite = botTypeSprites[2];
        CloseBotTypePanel();
    }

    public void BotType4()
    {
        var tmpObj = GetBotFromIndex();
        if (tmpObj != null)
        {
            var botNet = tmpObj.GetComponent<NPC_Module_AI>();
            if (botNet != null)
            {
                botNet.SetWeapon(ItemType.translationBook);
            }
        }

        myBotTypeButton.GetComponent<Image>().sprite = botTypeSprites[3];
        CloseBotTypePanel();
    }

    public void BotType5()
    {
        var tmpObj = GetBotFromIndex();
        if (tmpObj != null)
        {
            var botNet = tmpObj.GetComponent<NPC_Module_AI>();
            if (botNet != null)
            {
                botNet.SetWeapon(ItemType.phonograph);
            }
        }

        myBotTypeButton.GetComponent<Image>().sprite = botTypeSprites[4];
        CloseBotTypePanel();
    }

    /// <summary>
    /// Maps buttonIndex to one of eight fixed fields of
    /// GameControllerBehavior.playerListingsHandler; Update checks that handler is not null before
    /// calling this.
    /// </summary>
    GameObject GetBotFromIndex()
    {
        switch (buttonIndex)
        {
            case 0:
                return GameControllerBehavior.playerListingsHandler.playerObj0;
            case 1:
                return GameControllerBehavior.playerListingsHandler.playerObj1;
            case 2:
                return GameControllerBehavior.playerListingsHandler.playerObj2;
            case 3:
                return GameControllerBehavior.playerListingsHandler.playerObj3;
            case 4:
                return GameControllerBehavior.playerListingsHandler.playerObj4;
            case 5:
                return GameControllerBehavior.playerListingsHandler.playerObj5;
            case 6:
                return GameControllerBehavior.playerListingsHandler.playerObj6;
            case 7:
                return GameControllerBehavior.playerListingsHandler.playerObj7;
            default:
                return null;
        }
    }

    public void PlayerPanelSelect()
    {
        // Recognises a human slot by the sprite LateUpdate assigned, so kick and mute appear only
        // for slots showing the human icon.
        if (myImage.sprite == slotSprites[0]) // Human player icon
        {
            kickButton.interactable = true;
            muteButton.interactable = true;
            kickButton.gameObject.SetActive(true);
            muteButton.gameObject.SetActive(true);
        }
    }

    public void KickButton()
    {
        // Records which player and slot the kick popup acts on before opening it.
        lobbyBehavior.mostRecentlySelectedPlayer = myPlayer;
        lobbyBehavior.mostRecentlySelectedPlayerSlot = this;
        lobbyBehavior.KickPopupOpen();
    }

    public void MuteToggle()
    {
    }
}
