/// <summary>
/// Integer ids for the kinds of water, numbered 0 to 10 with 0 meaning none;
/// Water2DBehavior.WATERTYPE reuses one of these values.
/// </summary>
public static class Water
{
    public const int noWater = 0;
    public const int atlanticWater = 1;
    public const int arcticWater = 2;
    public const int stormyWater = 3;
    public const int darkWater = 4;
    public const int barnacleWater = 5;
    public const int volcanicWater = 6;
    public const int jellyWater = 7;
    public const int gigerWater = 8;
    public const int prehistoricWater = 9;
    public const int meteorWater = 10;
}
