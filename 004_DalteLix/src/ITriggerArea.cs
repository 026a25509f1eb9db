/// <summary>
/// An area of the world that trigger reactors overlap (TriggersChecker).
/// </summary>
public interface ITriggerArea
{
    bool IsUsable();
    bool inArea(BoundingBoxBounds bounds);
}
