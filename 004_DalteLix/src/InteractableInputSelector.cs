using System;

/// <summary>
/// The pad input an interaction uses: a button, or directions of a stick when some are given.
/// </summary>
[Serializable]
public class InteractableInputSelector
{
    public InputButtons button;
    public InputJoystickSide stick;
    public InputCardinal[] cardinals = new InputCardinal[0];

    public InputJoystickSide Stick => stick;

    public bool IsStick => cardinals.Length > 0;

    public bool hasCardinal(InputCardinal cardinal) => Array.IndexOf(cardinals, cardinal) >= 0;
}
