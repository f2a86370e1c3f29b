using UnityEngine;

/// <summary>
/// Name is the third segment of a "&lt;gender&gt;_Nose_&lt;name&gt;" sprite.
/// </summary>
public class Nose : CustomizationItem
{
    public Sprite Sprite { get; private set; }

    public Nose(string Name, Sprite Sprite) : base(Name)
    {
        this.Sprite = Sprite;
    }
}
