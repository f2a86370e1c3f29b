using UnityEngine;

/// <summary>
/// Four body sprites sharing one name. Leg is whichever gendered leg sprite completed the set.
/// </summary>
public class Skin : CustomizationItem
{
    public Sprite Leg { get; private set; }
    public Sprite LeftArm { get; private set; }
    public Sprite RightArm { get; private set; }
    public Sprite Torso { get; private set; }
    
    
    public Skin(string Name, Sprite Leg, Sprite LeftArm, Sprite RightArm, Sprite Torso) : base(Name)
    {
        this.Torso = Torso;
        this.RightArm = RightArm;
        this.LeftArm = LeftArm;
        this.Leg = Leg;
    }
}
