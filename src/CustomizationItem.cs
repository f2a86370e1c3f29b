/*
 * Base item with a name and two flags, unlocked and purchased. Both flags start false and change
 * only when one of the two setters overwrites them.
 */
using UnityEngine;

public class CustomizationItem
{
    public string Name { get; private set; }
    public bool Unlocked { get; private set; }
    public bool Purchased { get; private set; }

    public CustomizationItem(string Name)
    {
        this.Name = Name;
        Unlocked = false;
        Purchased = false;
    }

    public void SetUnlocked(bool unlocked)
    {
        Unlocked = unlocked;
    }

    public void SetPurchased(bool purchased)
    {
        Purchased = purchased;
    }
}
