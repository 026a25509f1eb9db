/// <summary>
/// Which stick of the pad.
/// </summary>
public enum InputJoystickSide
{
    LEFT,
    RIGHT
}
