/// <summary>
/// The running game's configuration.
/// </summary>
public static class Game
{
    public static GameConfiguration config = new GameConfiguration();
}
