using System;

/// <summary>
/// Names a critter by rule; Selected is the tiny the player controls.
/// </summary>
[Serializable]
public class BrainSelector
{
    public enum SelectorType
    {
        Selected,
    }

    public SelectorType selector;

    public BrainBase Get() => TinySelector.instance?.getCurrentTiny();
}
