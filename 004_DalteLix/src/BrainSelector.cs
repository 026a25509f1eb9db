using System;

/// <summary>
/// Picks a brain: the tiny the player has selected, or a given one.
/// </summary>
[Serializable]
public class BrainSelector
{
    public enum SelectorType
    {
        Selected,
        ByReference
    }

    public SelectorType selector;
    public BrainBase reference;

    /// <summary>
    /// Null when nothing is selected (or no reference is given).
    /// </summary>
    public BrainBase Get()
    {
        switch (selector)
        {
            case SelectorType.ByReference:
                return reference;
            default:
                return TinySelector.instance != null ? TinySelector.instance.getCurrentTiny() : null;
        }
    }
}
