/*
 * Makes a sprite icon on the loadout screen act as a button. It shows its sprite, reports its item
 * and sprite to the loadout controller when clicked, and shows or clears its description on hover.
 */
using UnityEngine;

public partial class ItemIconBehavior : MonoBehaviour
{
    public Sprite itemIconSprite;

    public ItemType item;
    public string description;
    public GameObject loadoutController;

    private LoadoutBehavior loadoutControllerBehavior;
    private SpriteRenderer sr;

    private void Start()
    {
        loadoutControllerBehavior = loadoutController.GetComponent<LoadoutBehavior>();
        sr = GetComponent<SpriteRenderer>();
        sr.sprite = itemIconSprite;
    }

    /// <summary>
    /// Unity raises these mouse events only for objects with a collider.
    /// </summary>
    public void OnMouseDown()
    {
        loadoutControllerBehavior.ItemIconClicked(item, itemIconSprite);
        return;
    }

    public void OnMouseEnter()
    {
        loadoutControllerBehavior.SetDescription(description);
    }

    public void OnMouseExit()
    {
        loadoutControllerBehavior.ResetDescription();
    }
}
