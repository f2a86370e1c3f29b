using UnityEngine;
using UnityEngine.UI;

public class LoadoutPopoutPanelBehavior : MonoBehaviour {

    public Text itemDescription;                  //ref to the text that hosts item infos
    public static string itemDescriptionText;     //description of the selected item
    public static ItemType selectedItem;             //the select item type
    public LoadoutPlayerPanelBehavior panelBehavior; //reference to this button's behavior script

    [HideInInspector]
    public Sprite selectedSprite;                 //the sprite associated with the select item type, to be sent
    public Sprite defaultSprite;                  //when nothing has been selected but popout is open, our placeholder
    
    
    // Use this for initialization
    void Start ()
    {
        //deactivate itself and set default sprite
        gameObject.SetActive(false);
        // SetActive(false) does not end this method, so the default sprite is still assigned.
        selectedSprite = defaultSprite;

    }

    void OnDestroy()
    {
        // These statics outlive this object, so they are cleared to keep a stale selection out of
        // the next panel.
        selectedItem = ItemType.none;
        itemDescriptionText = null;
    }
    // Update is called once per frame
    void Update ()
    {
        // Copied every frame, so any write to the static text shows while the panel is active.
        itemDescription.text = itemDescriptionText;
	}

    //select item and pass on our info
    public void SelectButton()
    { 
        gameObject.SetActive(false);

        // Only slots 1 and 2 save anything; any other slotActive value just closes the panel.
        if(LoadoutPlayerPanelBehavior.slotActive == 1)
        {
            LoadoutBehavior.saveItem1 = selectedItem;
            panelBehavior.SlotOnePicked(selectedSprite);
        }
        else if(LoadoutPlayerPanelBehavior.slotActive == 2)
        {
            LoadoutBehavior.saveItem2 = selectedItem;
            panelBehavior.SlotTwoPicked(selectedSprite);
        }
    }

    //cancel button, return to default state
    public void ReturnButton()
    {
        selectedItem = ItemType.none;
        selectedSprite = defaultSprite;

        gameObject.SetActive(false);
    }
}
