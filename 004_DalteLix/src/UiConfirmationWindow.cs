using System;
using TMPro;
using UnityEngine;

/// <summary>
/// A yes/no question over the screens. While open it is queued as an absorb of the TinySelector:
/// a south press then release answers yes, east answers no. Answering hides the window, then the
/// answer goes once to the callback of OpenQuestion.
/// </summary>
public class UiConfirmationWindow : MonoBehaviour, ISelectableAbsorb, ISelectableInput
{
    [SerializeField]
    private TextMeshProUGUI txt_prompt;

    private Action<bool> onAnswer;
    private InputButtons? pressed;

    public void SetPrompt(string prompt)
    {
        txt_prompt.SetText(prompt);
    }

    public void OpenQuestion(Action<bool> onAnswer)
    {
        this.onAnswer = onAnswer;
        pressed = null;
        gameObject.SetActive(true);
        TinySelector.instance?.queueSelection(this);
    }

    public void hide()
    {
        onAnswer = null;
        TinySelector.instance?.unqueueSelection(this);
        gameObject.SetActive(false);
    }

    public bool isVisible()
    {
        return gameObject.activeSelf;
    }

    private void answer(bool yes)
    {
        var callback = onAnswer;
        hide();
        callback?.Invoke(yes);
    }

    public bool IsSelectable()
    {
        return isVisible();
    }

    public bool isAbsorb()
    {
        return true;
    }

    public void onSelected()
    {
    }

    public void onUnselected()
    {
        pressed = null;
    }

    public bool onButton(InputButtons type, bool status)
    {
        if (type != InputButtons.PAD_SOUTH && type != InputButtons.PAD_EAST)
        {
            return false;
        }
        if (status)
        {
            pressed = type;
            return true;
        }
        // only the release of a press seen here answers
        if (pressed != type || onAnswer == null)
        {
            return false;
        }
        pressed = null;
        answer(type == InputButtons.PAD_SOUTH);
        return true;
    }

    public bool onJoystick(InputJoystickSide side, Vector2 value)
    {
        return false;
    }

    public bool onTrigger(InputTriggers side, float value)
    {
        return false;
    }

    public bool onDPad(InputDPad type, bool status)
    {
        return false;
    }
}
