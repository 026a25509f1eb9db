/// <summary>
/// Village minigame played as a QTE.
/// </summary>
public abstract class OisterMinigameVillageQte : OisterMinigameVillage
{
}
