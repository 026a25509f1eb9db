using System;
using UnityEngine;
using UnityEngine.InputSystem;
using Pad = RebindHelper.Pad;

/// <summary>
/// The pad as the game reads it, from the current gamepad with the keyboard standing in for each
/// control: the keys of the input map's rebindable slots (the right stick, which has no slot, on
/// TFGH), else the layout that DebugScreenHelpMapping shows (keys named by their place on the
/// French keyboard: ZQSD is the W A S D row). Subscribers are told of changes only: a button pressed
/// then released, a stick moved then back at rest (the release callback), a trigger's new value.
/// </summary>
public static class TiniesInput
{
    /// <summary>
    /// A stick under this length counts as at rest.
    /// </summary>
    const float stick_dead_zone = 0.2f;

    static Action<InputJoystickSide, Vector2> onJoysticks;
    static Action<InputJoystickSide> onJoysticksRelease;
    static Action<InputTriggers, float> onTriggers;
    static Action<InputButtons, bool> onButtons;
    static Action<InputDPad, bool> onDPads;

    // last values read, indexed by enum value
    static readonly Vector2[] joysticks = new Vector2[2];
    static readonly float[] triggers = new float[2];
    static readonly bool[] buttons = new bool[Enum.GetValues(typeof(InputButtons)).Length];
    static readonly bool[] dpads = new bool[Enum.GetValues(typeof(InputDPad)).Length];

    static GameObject poller;

    public static void subJoysticks(bool sub, Action<InputJoystickSide, Vector2> onMove, Action<InputJoystickSide> onRelease)
    {
        onJoysticks -= onMove;
        onJoysticksRelease -= onRelease;
        if (sub)
        {
            onJoysticks += onMove;
            onJoysticksRelease += onRelease;
            ensurePoller();
        }
    }

    public static void subTriggers(bool sub, Action<InputTriggers, float> onTrigger)
    {
        onTriggers -= onTrigger;
        if (sub)
        {
            onTriggers += onTrigger;
            ensurePoller();
        }
    }

    public static void subButtons(bool sub, Action<InputButtons, bool> onButton)
    {
        onButtons -= onButton;
        if (sub)
        {
            onButtons += onButton;
            ensurePoller();
        }
    }

    public static void subDPad(bool sub, Action<InputDPad, bool> onDPad)
    {
        onDPads -= onDPad;
        if (sub)
        {
            onDPads += onDPad;
            ensurePoller();
        }
    }

    /// <summary>
    /// The devices are read once a frame by a hidden object that outlives the scenes, made as soon
    /// as someone listens.
    /// </summary>
    static void ensurePoller()
    {
        if (poller != null)
            return;
        poller = new GameObject("TiniesInput");
        poller.AddComponent<Poller>();
        UnityEngine.Object.DontDestroyOnLoad(poller);
    }

    class Poller : MonoBehaviour
    {
        void Update()
        {
            poll();
        }
    }

    static void poll()
    {
        Gamepad pad = Gamepad.current;
        Keyboard kb = Keyboard.current;

        readJoystick(InputJoystickSide.LEFT, pad?.leftStick.ReadValue() ?? Vector2.zero,
            (TiniesInputMap.instance != null ? Vector2.zero : keys(kb, Key.W, Key.A, Key.S, Key.D))
            + keys(kb, slot(Pad.joyLNorth, Key.UpArrow), slot(Pad.joyLWest, Key.LeftArrow), slot(Pad.joyLSouth, Key.DownArrow), slot(Pad.joyLEast, Key.RightArrow)));
        readJoystick(InputJoystickSide.RIGHT, pad?.rightStick.ReadValue() ?? Vector2.zero,
            keys(kb, Key.T, Key.F, Key.G, Key.H));

        readTrigger(InputTriggers.LT, pad?.leftTrigger.ReadValue() ?? 0f, key(kb, slot(Pad.triggerL, Key.U)));
        readTrigger(InputTriggers.RT, pad?.rightTrigger.ReadValue() ?? 0f, key(kb, slot(Pad.triggerR, Key.I)));

        readButton(InputButtons.PAD_SOUTH, pad != null && pad.buttonSouth.isPressed || key(kb, slot(Pad.bSouth, Key.Space)));
        readButton(InputButtons.PAD_WEST, pad != null && pad.buttonWest.isPressed || key(kb, slot(Pad.bWest, Key.X)));
        readButton(InputButtons.PAD_NORTH, pad != null && pad.buttonNorth.isPressed || key(kb, slot(Pad.bNorth, Key.C)));
        readButton(InputButtons.PAD_EAST, pad != null && pad.buttonEast.isPressed || key(kb, slot(Pad.bEast, Key.V)));
        readButton(InputButtons.BL, pad != null && pad.leftShoulder.isPressed || key(kb, slot(Pad.bumperL, Key.B)));
        readButton(InputButtons.BR, pad != null && pad.rightShoulder.isPressed || key(kb, slot(Pad.bumperR, Key.N)));
        readButton(InputButtons.START, pad != null && pad.startButton.isPressed || key(kb, slot(Pad.start, Key.Enter)));
        readButton(InputButtons.SELECT, pad != null && pad.selectButton.isPressed || key(kb, slot(Pad.back, Key.Backspace)));

        // M sits where the semicolon is on the US layout
        readDPad(InputDPad.DPAD_SOUTH, pad != null && pad.dpad.down.isPressed || key(kb, slot(Pad.dSouth, Key.L)));
        readDPad(InputDPad.DPAD_WEST, pad != null && pad.dpad.left.isPressed || key(kb, slot(Pad.dWest, Key.K)));
        readDPad(InputDPad.DPAD_NORTH, pad != null && pad.dpad.up.isPressed || key(kb, slot(Pad.dNorth, Key.O)));
        readDPad(InputDPad.DPAD_EAST, pad != null && pad.dpad.right.isPressed || key(kb, slot(Pad.dEast, Key.Semicolon)));
    }

    /// <summary>
    /// The key of the pad's slot in the input map's rebinder, else k (no input map).
    /// </summary>
    static Key slot(Pad p, Key k)
    {
        return TiniesInputMap.instance != null ? TiniesInputMap.instance.rebinder.get(p).key : k;
    }

    static bool key(Keyboard kb, Key k)
    {
        return kb != null && kb[k].isPressed;
    }

    static Vector2 keys(Keyboard kb, Key up, Key left, Key down, Key right)
    {
        float x = (key(kb, right) ? 1f : 0f) - (key(kb, left) ? 1f : 0f);
        float y = (key(kb, up) ? 1f : 0f) - (key(kb, down) ? 1f : 0f);
        return new Vector2(x, y);
    }

    /// <summary>
    /// The pad's stick wins when it is moved; otherwise the keys give the direction.
    /// </summary>
    static void readJoystick(InputJoystickSide side, Vector2 stick, Vector2 fromKeys)
    {
        Vector2 value = stick.magnitude >= stick_dead_zone ? stick : fromKeys;
        if (value.magnitude < stick_dead_zone)
            value = Vector2.zero;
        else if (value.magnitude > 1f)
            value = value.normalized;

        int i = (int)side;
        if (value == joysticks[i])
            return;
        joysticks[i] = value;

        if (value == Vector2.zero)
            onJoysticksRelease?.Invoke(side);
        else
            onJoysticks?.Invoke(side, value);
    }

    static void readTrigger(InputTriggers side, float value, bool fromKey)
    {
        value = Mathf.Max(value, fromKey ? 1f : 0f);
        int i = (int)side;
        if (Mathf.Approximately(value, triggers[i]))
            return;
        triggers[i] = value;
        onTriggers?.Invoke(side, value);
    }

    static void readButton(InputButtons type, bool pressed)
    {
        int i = (int)type;
        if (pressed == buttons[i])
            return;
        buttons[i] = pressed;
        onButtons?.Invoke(type, pressed);
    }

    static void readDPad(InputDPad type, bool pressed)
    {
        int i = (int)type;
        if (pressed == dpads[i])
            return;
        dpads[i] = pressed;
        onDPads?.Invoke(type, pressed);
    }
}
