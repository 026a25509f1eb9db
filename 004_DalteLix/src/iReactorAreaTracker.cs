/// <summary>
/// Told by the area tracker it stands on (or under) of every brain entering or leaving the area.
/// </summary>
public interface iReactorAreaTracker
{
    void onAreaEnter(OisterAreaTracker area, BrainBase crosser);
    void onAreaExit(OisterAreaTracker area, BrainBase crosser);
}
