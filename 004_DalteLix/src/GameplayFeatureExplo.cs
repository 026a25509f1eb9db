/// <summary>
/// Exploration features the player unlocks.
/// </summary>
public enum GameplayFeatureExplo
{
    none,
    returnToVillage,
    returnToExplo,
    map,
    recruit,
    leaderSwap,
    distanceDeath,
}
