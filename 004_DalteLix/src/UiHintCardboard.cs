using System;
using UnityEngine;

/// <summary>
/// A hint shown over the game until the player validates it (south button pressed then released),
/// once its delay is over.
/// </summary>
public class UiHintCardboard : MonoBehaviour
{
    Action onValid;
    float validTime;
    bool pressed;

    public void OpenValid(Action onValid, float delay)
    {
        this.onValid = onValid;
        validTime = Time.time + delay;
        pressed = false;
        gameObject.SetActive(true);
        TiniesInput.subButtons(true, onButton);
    }

    void OnDestroy()
    {
        TiniesInput.subButtons(false, onButton);
    }

    void onButton(InputButtons type, bool status)
    {
        if (type != InputButtons.PAD_SOUTH || Time.time < validTime)
        {
            return;
        }
        if (status)
        {
            pressed = true;
            return;
        }
        if (!pressed)
        {
            return;
        }
        TiniesInput.subButtons(false, onButton);
        gameObject.SetActive(false);
        var valid = onValid;
        onValid = null;
        valid?.Invoke();
    }
}
