/// <summary>
/// Something with a box that listens to the areas of a type (TriggersChecker.listen) and is told
/// when it enters or leaves one.
/// </summary>
public interface ITriggerReactor
{
    BoundingBoxBounds getBbox();
    bool IsUsable();
    void TriggerEnter(ITriggerArea area);
    void TriggerExit(ITriggerArea area);
}
