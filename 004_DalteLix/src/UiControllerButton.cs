using UnityEngine;

/// <summary>
/// A button of the pad drawn on screen: its pressed look shows while the button is held.
/// </summary>
public class UiControllerButton : MonoBehaviour
{
    [SerializeField] GameObject pressed;

    public void setState(bool held)
    {
        if (pressed != null) pressed.SetActive(held);
    }
}
