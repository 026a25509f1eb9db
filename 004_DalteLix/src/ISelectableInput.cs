using UnityEngine;

/// <summary>
/// A selectable that reacts to the pad while queued in the TinySelector. Each call returns true
/// when the input was used, which keeps it from the items queued under.
/// </summary>
public interface ISelectableInput
{
    bool onJoystick(InputJoystickSide side, Vector2 value);
    bool onTrigger(InputTriggers side, float value);
    bool onButton(InputButtons type, bool status);
    bool onDPad(InputDPad type, bool status);
}
