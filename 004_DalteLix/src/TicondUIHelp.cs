using UnityEngine;

/// <summary>
/// Shared values of the condition badges (TicondVisual).
/// </summary>
public static class TicondUIHelp
{
    public static readonly Vector2 DEFAULT_VISUAL_SIZE = new Vector2(64f, 64f);
}
