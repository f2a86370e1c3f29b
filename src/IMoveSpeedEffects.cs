/// <summary>
/// Contract for objects whose movement speed can be scaled for a timed period.
/// </summary>
public interface IMoveSpeedEffects
{
    void ApplyMoveSpeedMultiplier(float newMultiplier, float timer);
}
