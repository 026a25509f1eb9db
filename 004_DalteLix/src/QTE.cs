using System;
using UnityEngine;

/// <summary>
/// Quick time event: once launched, the player has duration seconds to press button. Pressed in
/// time it is a success, too late a failure.
/// </summary>
public class QTE : MonoBehaviour
{
    [SerializeField]
    InputButtons button = InputButtons.PAD_SOUTH;
    [SerializeField]
    float duration = 2f;

    public Action success;
    public Action failure;

    bool running;
    float timeLeft;

    public void Launch()
    {
        running = true;
        timeLeft = duration;
        TiniesInput.subButtons(true, onButton);
    }

    void onButton(InputButtons pressed, bool status)
    {
        if (status && pressed == button)
            end(success);
    }

    void Update()
    {
        if (!running)
            return;
        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0f)
            end(failure);
    }

    void end(Action result)
    {
        running = false;
        TiniesInput.subButtons(false, onButton);
        result?.Invoke();
    }
}
