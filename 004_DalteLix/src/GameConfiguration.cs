/// <summary>
/// Rules chosen for a game: what happens to members who get lost far from the selected one.
/// </summary>
public class GameConfiguration
{
    public enum LostTiniesTreatment
    {
        Kill,
        Rescue,
    }

    public LostTiniesTreatment lostTiniesTreatment = LostTiniesTreatment.Kill;
}
