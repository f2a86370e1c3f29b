using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public partial class LoadoutPlayerPanelBehavior : MonoBehaviour
{
    public int myPlayerNumber;          //number of player this panel represents for information
    public Text nameTextComponent;      //player name
    public Text slot1TextComponent;     //item 1 text
    public Text slot2TextComponent;     //item 2 text
    public Image slot1Sprite;           //item 1's associated sprite
    public Image slot2Sprite;           //item 2's associated sprite
    public GameObject confirmButton;
    public GameObject confirmedButton;
    public GameObject loadoutPopup;

    /// <summary>
    /// Static, so every panel shares one confirmed flag; Start and ClearAllStatics both reset it to
    /// false.
    /// </summary>
    public static bool playerConfirmed = false;     //has confimed loadout
    public static int slotActive;                   //which slot button pressed to open popup
    
    
    // Use this for initialization
    void Start()
    {
        //set variables
        playerConfirmed = false;
        confirmedButton.SetActive(false);
        slot1TextComponent.text = "Choose an Item";
        slot2TextComponent.text = "Choose an Item";
    }

    //clear on load menu
    public static void ClearAllStatics()
    {
        playerConfirmed = false;
        slotActive = 0;
    }

    //confirm button click
    public void Confirm()
    {
        // The guard keeps repeated clicks from sending the ready command and calling StartGame
        // more than once per confirm.
        if(playerConfirmed == false)
        {
            //tell loadout module ready to start
            MoveCharacter.FinishedCustomizing = true;

            //switch up buttons
            confirmButton.SetActive(false);
            confirmedButton.SetActive(true);

            //set confirm
            playerConfirmed = true;

            //network confirmation to server
            NetworkManagerBehavior.myPlayerNetworking.CallCmdSetLoadoutReady();
            Debug.Log("LOADOUT READY. Number of players ready according to net manager: " + NetworkManagerBehavior.numPlayersLoadoutReady);
            Debug.Log("LOADOUT READY. Number of total players according to net manager: " + NetworkManagerBehavior.crewMembers.Count);

            // Called on every confirm, after the ready command has been sent for this player.
            NetworkManager.singleton.GetComponent<NetworkManagerBehavior>().StartGame();
        }
    }

    //button to change item selection back to editing state
    public void UnConfirm()
    {
        // Only undoes a confirmed state; MoveCharacter.FinishedCustomizing, set by Confirm, is
        // left as it is.
        if(playerConfirmed == true)
        {
            //switch buttons up
            confirmButton.SetActive(true);
            confirmedButton.SetActive(false);
            playerConfirmed = false;

            //note that this player has unconfirmed
            NetworkManagerBehavior.myPlayerNetworking.CallCmdSetLoadoutNotReady();
        }
    }

    //slot first picked
    public void SlotOnePick()
    {
        loadoutPopup.SetActive(true);
        // slotActive records which slot the popup fills; SlotOnePicked and SlotTwoPicked don't
        // read it, so the popup must call the matching method itself.
        slotActive = 1;
    }

    //slot second picked
    public void SlotTwoPick()
    {
        loadoutPopup.SetActive(true);
        slotActive = 2;
    }

    
    /// <summary>
    /// Slot one select button behavior
    /// </summary>
    /// <param name="selectedSprite">Icon that represents item</param>
    public void SlotOnePicked(Sprite selectedSprite)
    {
        slot1Sprite.sprite = selectedSprite;    //show picked item icon

        // The label comes from LoadoutBehavior.saveItem1, so that value must be set before this
        // runs or the previous item's name shows.
        slot1TextComponent.text = LoadoutBehavior.saveItem1.ToString();
    }

    /// <summary>
    /// Slot two select button behavior
    /// </summary>
    /// <param name="selectedSprite">Icon that represents item</param>
    public void SlotTwoPicked(Sprite selectedSprite)
    {

        slot2Sprite.sprite = selectedSprite;    //show picked item icon

        slot2TextComponent.text = LoadoutBehavior.saveItem2.ToString();
    }
}
