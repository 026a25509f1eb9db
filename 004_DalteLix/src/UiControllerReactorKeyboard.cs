using UnityEngine;

/// <summary>
/// Icon of a keyboard key on a panel: it shows while the keyboard is in use.
/// </summary>
public class UiControllerReactorKeyboard : MonoBehaviour
{
    [SerializeField] Renderer icon;

    public bool IsProperlySetup => icon != null;

    public void doControlsSwap()
    {
        if (icon != null) icon.enabled = TiniesControllerSwapper.IsKeyboardFocused;
    }
}
