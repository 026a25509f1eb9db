/// <summary>
/// The pad's way to the pause overlay, disabled while its component or its object is off.
/// </summary>
public class SelectablePauseOverlayOpener : SelectableInputReactor
{
    public bool isDisabled()
    {
        return !isActiveAndEnabled;
    }
}
