/// <summary>
/// An area told itself when a reactor enters or leaves it.
/// </summary>
public interface ITriggerAreaActive : ITriggerArea
{
    void TriggerEntered(ITriggerReactor reactor);
    void TriggerExited(ITriggerReactor reactor);
}
