/// <summary>
/// Arm movement kinds for weapons; pointer shares aim's underlying value.
/// </summary>
public enum ArmInteraction
{
    swing,
    aim,
    pointer = aim
}
