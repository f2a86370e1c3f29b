using UnityEngine;

/// <summary>
/// Name is the third segment of a "&lt;gender&gt;_Mouth_&lt;name&gt;" sprite.
/// </summary>
public class Mouth : CustomizationItem
{
    public Sprite Sprite { get; private set; }

    public Mouth(string Name, Sprite Sprite) : base(Name)
    {
        this.Sprite = Sprite;
    }
}
