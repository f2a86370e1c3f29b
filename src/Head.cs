using UnityEngine;

/// <summary>
/// Gender keeps the sprite's parsed prefix, so it can be Neutral.
/// </summary>
public class Head : CustomizationItem
{
    public Sprite Sprite { get; private set; }
    public CustomizationSelector.Gender Gender { get; private set; }

    public Head(string Name, CustomizationSelector.Gender Gender, Sprite Sprite) : base(Name)
    {
        this.Sprite = Sprite;
        this.Gender = Gender;
    }
}
