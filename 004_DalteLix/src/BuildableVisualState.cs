/// <summary>
/// Visual states of a buildable, shown by the "state_NAME" children of its visual.
/// </summary>
public enum BuildableVisualState
{
    hidden,
    ghost,
    constructing,
    active,
}
