using UnityEngine;

/// <summary>
/// Name is the second segment of a "FacialHair_&lt;name&gt;" sprite.
/// </summary>
public class FacialHair : CustomizationItem
{
    public Sprite Sprite { get; private set; }

    public FacialHair(string Name, Sprite Sprite) : base(Name)
    {
        this.Sprite = Sprite;
    }
}
