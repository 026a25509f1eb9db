using System;
using UnityEngine;

/// <summary>
/// The icons of a device's inputs, in each style: its buttons, and its sticks (by side).
/// </summary>
[CreateAssetMenu(menuName = "Merlies/Inputs/controller blueprint", order = 1)]
public class DataControllerBlueprint : ScriptableObject
{
    [Serializable]
    public class Icon
    {
        public Sprite white;
        public Sprite black;

        public Sprite GetIconByStyle(ActionVerb.Style style) => style == ActionVerb.Style.black ? black : white;
    }

    [Serializable]
    public class ButtonIcon : Icon
    {
        public InputButtons button;
    }

    public ButtonIcon[] buttons = new ButtonIcon[0];
    public Icon[] sticks = new Icon[0];

    public Sprite getIconByVerb(ActionVerb verb) => getIconByMapping(verb.Input, verb.style);

    /// <summary>
    /// Null when the device has no icon for that input.
    /// </summary>
    public Sprite getIconByMapping(InteractableInputSelector input, ActionVerb.Style style)
    {
        Icon icon = input.IsStick
            ? ((int)input.Stick < sticks.Length ? sticks[(int)input.Stick] : null)
            : Array.Find(buttons, b => b.button == input.button);
        return icon?.GetIconByStyle(style);
    }
}
