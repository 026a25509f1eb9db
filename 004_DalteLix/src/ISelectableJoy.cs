using UnityEngine;

/// <summary>
/// A selectable that follows the sticks without using them: queued among the absorbs of the
/// TinySelector, it hears each stick and lets the input go on to the items under it.
/// </summary>
public interface ISelectableJoy : ISelectableAbsorb, ISelectableInput
{
    void onJoyLeft(Vector2 value);
    void onJoyRight(Vector2 value);

    bool ISelectableInput.onJoystick(InputJoystickSide side, Vector2 value)
    {
        if (side == InputJoystickSide.LEFT) onJoyLeft(value);
        else onJoyRight(value);
        return false;
    }

    bool ISelectableInput.onTrigger(InputTriggers side, float value) => false;
    bool ISelectableInput.onButton(InputButtons type, bool status) => false;
    bool ISelectableInput.onDPad(InputDPad type, bool status) => false;
}
