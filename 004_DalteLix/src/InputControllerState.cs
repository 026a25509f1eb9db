/*
 * Holds a snapshot of a pad that callers update through the mimic overloads, each routing one
 * reading to its field. A value stays until it is mimicked again, so a missed release leaves a
 * button down. resetJoysticks only zeroes the sticks. stringify prints one line per group: sticks,
 * triggers, face buttons, bumpers, start and select, then the cross.
 */
using UnityEngine;

/// <summary>
/// What a pad holds at a given time: both sticks, both triggers, the buttons and the cross, as
/// told by the mimic calls.
/// </summary>
public class InputControllerState
{
    public Vector2 joystick_left;
    public Vector2 joystick_right;

    public float trigger_left;
    public float trigger_right;

    public bool pad_south;
    public bool pad_east;
    public bool pad_west;
    public bool pad_north;
    public bool bumper_left;
    public bool bumper_right;
    public bool start;
    public bool select;

    public bool dpad_north;
    public bool dpad_south;
    public bool dpad_west;
    public bool dpad_east;

    public void mimic(InputJoystickSide side, Vector2 value)
    {
        // Any side other than LEFT writes the right stick.
        if (side == InputJoystickSide.LEFT)
            joystick_left = value;
        else
            joystick_right = value;
    }

    public void mimic(InputTriggers side, float value)
    {
        // Anything other than LT is taken as the right trigger.
        if (side == InputTriggers.LT)
            trigger_left = value;
        else
            trigger_right = value;
    }

    public void mimic(InputButtons type, bool status)
    {
        // Values not listed here are ignored and leave the state as it was.
        switch (type)
        {
            case InputButtons.PAD_SOUTH: pad_south = status; break;
            case InputButtons.PAD_EAST: pad_east = status; break;
            case InputButtons.PAD_WEST: pad_west = status; break;
            case InputButtons.PAD_NORTH: pad_north = status; break;
            case InputButtons.BL: bumper_left = status; break;
            case InputButtons.BR: bumper_right = status; break;
            case InputButtons.START: start = status; break;
            case InputButtons.SELECT: select = status; break;
        }
    }

    public void mimic(InputDPad type, bool status)
    {
        // Unlisted values are ignored, like the buttons above.
        switch (type)
        {
            case InputDPad.DPAD_NORTH: dpad_north = status; break;
            case InputDPad.DPAD_SOUTH: dpad_south = status; break;
            case InputDPad.DPAD_WEST: dpad_west = status; break;
            case InputDPad.DPAD_EAST: dpad_east = status; break;
        }
    }

    public string stringify()
    {
        return $"sticks L:{joystick_left} R:{joystick_right}\ntriggers L:{trigger_left} R:{trigger_right}"
            + $"\npad N:{pad_north} W:{pad_west} E:{pad_east} S:{pad_south}\nbumpers L:{bumper_left} R:{bumper_right}"
            + $"\nstart:{start} select:{select}\ndpad N:{dpad_north} W:{dpad_west} E:{dpad_east} S:{dpad_south}";
    }

    /// <summary>
    /// Both sticks back at rest; buttons and triggers keep their state.
    /// </summary>
    public void resetJoysticks()
    {
        // Used when stick input should stop acting without touching held buttons.
        joystick_left = Vector2.zero;
        joystick_right = Vector2.zero;
    }
}
