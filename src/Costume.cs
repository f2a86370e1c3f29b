/*
 * A costume item that holds four clothing sprites under one item name: pant leg, left sleeve,
 * right sleeve and shirt. Only the constructor sets them.
 */
using UnityEngine;

public class Costume : CustomizationItem
{
    public Sprite PantLeg { get; private set; }
    public Sprite LeftSleeve { get; private set; }
    public Sprite RightSleeve { get; private set; }
    public Sprite Shirt { get; private set; }

    public Costume(string Name, Sprite PantLeg, Sprite LeftSleeve, Sprite RightSleeve, Sprite Shirt) : base(Name)
    {
        this.Shirt = Shirt;
        this.RightSleeve = RightSleeve;
        this.LeftSleeve = LeftSleeve;
        this.PantLeg = PantLeg;
    }
    
}
