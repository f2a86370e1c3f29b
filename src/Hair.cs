using UnityEngine;

/// <summary>
/// Name is the third segment of a "&lt;gender&gt;_Hair_&lt;name&gt;" sprite.
/// </summary>
public class Hair : CustomizationItem
{
    public Sprite Sprite { get; private set; }

    public Hair(string Name, Sprite Sprite) : base(Name)
    {
        this.Sprite = Sprite;
    }
}
