using System;

/// <summary>
/// A verb prompted to the player, with the style its icon is drawn in.
/// </summary>
[Serializable]
public class ActionVerb
{
    public enum Style
    {
        white,
        black
    }

    public DataActionVerb verb;
    public Style style;

    public DataActionVerb.VerbInput Input => verb.Input;
}
