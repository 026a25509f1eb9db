/// <summary>
/// The four directions of the pad's cross.
/// </summary>
public enum InputDPad
{
    DPAD_NORTH,
    DPAD_SOUTH,
    DPAD_WEST,
    DPAD_EAST
}
