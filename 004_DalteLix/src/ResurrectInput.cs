/// <summary>
/// The revival of the team by its tokens, unlocked during the game.
/// </summary>
public static class ResurrectInput
{
    public static bool ResurrectionUnlocked { get; set; }
}
