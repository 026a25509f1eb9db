using System.Collections.Generic;

/// <summary>
/// The actions an object offers a tiny, by uid: listed (available) or not, and greyed (disabled)
/// while listed but not doable now.
/// </summary>
public class InteractableInput
{
    readonly HashSet<string> available = new HashSet<string>();
    readonly HashSet<string> disabled = new HashSet<string>();

    public void setInputAvailable(string action, bool flag)
    {
        if (flag) available.Add(action);
        else available.Remove(action);
    }

    public void setInputDisable(string action, bool flag)
    {
        if (flag) disabled.Add(action);
        else disabled.Remove(action);
    }

    /// <summary>
    /// The first action listed and not disabled; "" when there is none.
    /// </summary>
    public string getFirstEnabled()
    {
        foreach (var action in available)
        {
            if (!disabled.Contains(action)) return action;
        }
        return string.Empty;
    }
}
