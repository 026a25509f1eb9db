using System;

/// <summary>
/// Points at a critter: the tiny the player has selected, or a given one.
/// </summary>
[Serializable]
public class BrainSelector
{
    public enum SelectorType { Selected, ByReference }

    public SelectorType selector;
    public BrainBase reference;

    public BrainBase Get()
    {
        if (selector == SelectorType.ByReference)
        {
            return reference;
        }
        return TinySelector.instance?.getCurrentTiny();
    }
}
