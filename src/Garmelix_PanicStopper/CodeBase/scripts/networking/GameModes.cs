public enum GameModes
{
    Multiplayer
}
