using UnityEngine;

/// <summary>
/// Icon of a pad control on a panel of the world: it shows while the pad is in use.
/// </summary>
public class OisterControllerInputHint : MonoBehaviour
{
    [SerializeField] Renderer icon;

    public void doSwapControllerIcons()
    {
        if (icon != null) icon.enabled = !TiniesControllerSwapper.IsKeyboardFocused;
    }
}
