using UnityEngine;

/// <summary>
/// Base of the game's data assets. Subclasses check and tidy their data in reactValidate, which
/// the editor calls on each change (force from the context menu).
/// </summary>
public abstract class TiniesScriptable : ScriptableObject
{
    void OnValidate()
    {
        reactValidate();
    }

    [ContextMenu("validate")]
    void cmValidate()
    {
        reactValidate(true);
    }

    protected virtual void reactValidate(bool force = false)
    {
    }

    /// <summary>
    /// Gives the asset a new name (the asset file follows it in the editor).
    /// </summary>
    protected void renameScriptable(string newName)
    {
        if (name == newName) return;
        name = newName;
    }
}
