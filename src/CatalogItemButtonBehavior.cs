/*
 * A shop catalog entry that fills its labels from inspector values, moves itself under the item
 * panel, and sells an item for gold. Clicking it opens the shared confirmation window, hands this
 * button to it and marks the item seen. Purchase then either records the item as bought or adds an
 * awakened-mode token. Seen state lives in PublicItemVariables and controls the "new" banner.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class CatalogItemButtonBehavior : MonoBehaviour {
    public string itemName;
    [TextArea(3, 10)]
    public string itemDescription;
    public int itemCost;
    public PublicItemVariables.Items itemIdentity;
    public CatalogConfirmationWindowBehavior myConfirmationWindowBehavior;
    CatalogItemButtonBehavior myButtonBehavior;
    public bool confirmed = false;
    public int unlockAtRank = 0;
    public int unlockAtSubrank = 0;
    public bool unlockWhenSeen = false;
    public bool isAwakenedModeGem = false;

    private Text myName;
    private Text myDescription;
    private Text myCost;
    private GameObject myPanel;
    private GameObject myNewBanner;
    private GameObject myConfirmationWindow;
    private Vector3 correctSize;

    public CatalogItemButtonBehavior() : base()
    {
        // Unit scale that Start reapplies, because SetParent in Awake keeps world scale and can
        // change the local scale.
        this.correctSize = new Vector3(1, 1, 1);
    }

    void Awake () {
        myPanel = GameObject.Find("ItemPanel");
        myNewBanner = transform.Find("NewBanner").gameObject;
        myName = transform.Find("ItemName").gameObject.GetComponent<Text>();
        myDescription = transform.Find("ItemDescription").gameObject.GetComponent<Text>();
        myCost = transform.Find("CoinIcon/Price").gameObject.GetComponent<Text>();
        // Moves the button under the panel found by name; Awake depends on ItemPanel and
        // ConfirmationWindow both being active in the scene.
        transform.SetParent(myPanel.transform);
        myConfirmationWindow = GameObject.Find("ConfirmationWindow");
        myConfirmationWindowBehavior = myConfirmationWindow.GetComponent<CatalogConfirmationWindowBehavior>();
        myButtonBehavior = GetComponent<CatalogItemButtonBehavior>();
    }

    // Use this for initialization
    void Start () {
        myName.text = itemName;
        myDescription.text = itemDescription;
        myCost.text = itemCost.ToString();
        
        NewBannerRemove();
        transform.localScale = correctSize;
    }

    public void Confirmation()
    {
        myConfirmationWindow.SetActive(true);
        // Gives the window this component so it knows which item and price it is confirming.
        myConfirmationWindowBehavior.UpdateItemType(myButtonBehavior);
        SeenItem();
        NewBannerRemove();
    }

    public void Purchase()
    {
        if (GlobalStats.globalGold >= itemCost) {
            if (!isAwakenedModeGem) {
                PublicItemVariables.SetPurchased(itemIdentity, true);
                // Gold is deducted and the button removed only if saving item data returns true.
                if (PublicItemVariables.SaveItemData(true)) {
                    GlobalStats.globalGold = GlobalStats.globalGold - itemCost;
                    GlobalStats.SaveStatData();
                    Destroy(gameObject);
                } else {
                    Debug.LogError("ERROR: Failed to save item data after attempting to purchase!");
                }
            } else {
                // Gem purchases skip item data: gold becomes a token, e.g. 500 gold and cost 200
                // leaves 300.
                GlobalStats.globalGold = GlobalStats.globalGold - itemCost;
                GlobalStats.awakenedModeTokens++;
                GlobalStats.SaveStatData();
                Destroy(gameObject);
            }
		}
        else
        {
            GameControllerBehavior.activityLog.AddLog("Not Enough Gold.", Color.red, 10f);
            PublicItemVariables.SaveItemData(false);
        }
    }

    public void SeenItem()
    {
        PublicItemVariables.SetSeen(itemIdentity, true);
    }

    public void NewBannerRemove()
    {
        // Only hides the banner; nothing here shows it again.
        if (PublicItemVariables.GetSeen(itemIdentity))
        {
            myNewBanner.SetActive(false);
        }
    }
}
