/*
 * Starts an interactive keyboard rebind for the pad button stored on a clicked button's
 * UiInputKeyboardMapping, through TiniesInputMap's rebinder, logging when it ends.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.UI;
using UnityEngine.UIElements;

public class RebindUiReactor : MonoBehaviour
{
    public void eventBind(UnityEngine.UI.Button button)
    {
        var helper = button.GetComponent<UiInputKeyboardMapping>();
        var pad = helper.rebind_pad;
        Debug.Log(helper);
        Debug.Log(pad);

        var instance = TiniesInputMap.instance.rebinder;

        instance.rebind(pad , () => Debug.Log("done"));
    }
}
