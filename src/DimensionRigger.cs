/// <summary>
/// Adds nothing to CivilizationRigger and inherits all of its behavior unchanged.
/// </summary>
public class DimensionRigger : CivilizationRigger
{
}
