public class DimensionRigger : CivilizationRigger
{
}
