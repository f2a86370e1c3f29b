/// <summary>
/// Lists the game modes; Multiplayer is the only one defined.
/// </summary>
public enum GameModes
{
    Multiplayer
}
