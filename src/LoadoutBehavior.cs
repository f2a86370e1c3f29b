using UnityEngine;

public partial class LoadoutBehavior : MonoBehaviour
{
	public MyPlayer findPlayer;
	public GameObject slot1;
	public GameObject slot2;
	public GameObject textFieldObject;
	private GameObject player;

	[SerializeField] private SlotBehavior slot1Behavior;
    [SerializeField] private SlotBehavior slot2Behavior;

	[SerializeField] private HandleWeapons playerWeapons;

    private ItemType item1;
    private ItemType item2;

    private UnityEngine.UI.Text textField;

	/// <summary>
	/// Statics keep the chosen items across scene loads; ResetAllStatics clears them on game end.
	/// </summary>
	public static ItemType saveItem1 = 0;
    public static ItemType saveItem2 = 0;

    private void ResetAllStatics()
    {
        ClearAllStatics();
    }

    public static void ClearAllStatics()
    {
		saveItem1 = ItemType.none;
		saveItem2 = ItemType.none;
    }

	private void OnDisable()
	{
		NetworkManagerBehavior.OnGameEnd -= ResetAllStatics;
	}

	// Use this for initialization
	void Start () {
        // Subscribed here and removed in OnDisable.
        NetworkManagerBehavior.OnGameEnd += ResetAllStatics;
        slot1Behavior = slot1.GetComponent<SlotBehavior>();  
        slot2Behavior = slot2.GetComponent<SlotBehavior>();
        textField = textFieldObject.GetComponent<UnityEngine.UI.Text>();
        slot1Behavior.Activate();
        slot2Behavior.DeActivate();
        // The local player may not exist yet; FindPlayer retries every 0.1 s until it does.
        Invoke("FindPlayer", 0.5f);
	}

	//for when the player clicks on an item it will change the sprite of the HUD slot graphics to the item clicked
	public void ItemIconClicked(ItemType item, Sprite itemIcon)
	{
		// Clicks are ignored until the player is found, and an item already in either slot can't
		// be chosen again.
		if (player != null && item != playerWeapons.GetItem(ItemSlot.item1) && item != playerWeapons.GetItem(ItemSlot.item2))
		{
			// The slots alternate: filling one deactivates it and activates the other.
			if (slot1Behavior.activeSlot == true)
			{
				item1 = item;
				SpriteRenderer temp = slot1Behavior.IconArea.GetComponent<SpriteRenderer>();
				temp.sprite = itemIcon;
				playerWeapons.SetItem(item, ItemSlot.item1);
				slot1Behavior.DeActivate();
	   			slot2Behavior.Activate();
				// Saving to the static keeps the choice after this UI is gone.
				saveItem1 = item;
			}
			else
			{
				item2 = item;
				SpriteRenderer temp = slot2Behavior.IconArea.GetComponent<SpriteRenderer>();
				temp.sprite = itemIcon;
				playerWeapons.SetItem(item, ItemSlot.item2);
				slot2Behavior.DeActivate();
	   			slot1Behavior.Activate();
				saveItem2 = item;
			}
		}
    }

    //sets the text of the item description
    public void SetDescription(string text)
    {
        textField.text = text;

    }
    //simply resets the description to empty
    public void ResetDescription()
    {
        textField.text = string.Empty;
    }

    /// <summary>
    /// Helper method to find the local player that owns this UI. Without this, other players would be able to access the
    /// local player's variables/functions.
    /// </summary>
    private void FindPlayer()
    {
        // Only the local player is used, so this UI never edits another player's weapons.
        player = NetworkManagerBehavior.myLocalPlayer;
        if(player == null) // if they can't find it, check again in 0.1 seconds
        {
            Invoke("FindPlayer", 0.1f);
	        return;
        }
		playerWeapons = player.GetComponent<HandleWeapons>();
    }
}
