/*
 * Sets one Image to a keyboard icon. When averb has a verb it uses averb; otherwise it looks up
 * couple in style. When the active controller is not a keyboard it only logs a warning.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiInputKeyboardMapping : MonoBehaviour
{
    public Image canvas;

    [Header("using verb")]
    public ActionVerb averb;
    [Header("using controller map")]
    public ActionVerb.Style style;
    public InteractableInputSelector couple;
    public RebindHelper.Pad rebind_pad;


    public void set () {
        DataControllerIconsKeyboard keyboard = TiniesControllerSwapper.ExtractKeyboard(); if (keyboard == null) { Debug.LogWarning("active controller is NOT keyboard"); return; }

        if ( averb.verb != null ) {
            canvas.sprite = keyboard.getIconByVerb(averb);
            return;
        }

        Sprite uber = keyboard.getIconByMapping(couple, style);
        canvas.sprite = uber;
    }
}
