using UnityEngine;

/// <summary>
/// Name is the second segment of a "Hat_&lt;name&gt;" sprite.
/// </summary>
public class Hat : CustomizationItem
{
    public Sprite Sprite { get;  private set; }

    public Hat(string Name, Sprite Sprite) : base(Name)
    {
        this.Sprite = Sprite;
    }
}
