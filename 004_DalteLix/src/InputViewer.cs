using UnityEngine;

/// <summary>
/// Mirrors the pad as the game reads it (buttons, cross, triggers) into a controller state, once
/// set up.
/// </summary>
public class InputViewer : MonoBehaviour
{
    public InputControllerState controllerState;

    public void setup()
    {
        if (controllerState == null)
        {
            controllerState = new InputControllerState();
        }
        TiniesInput.subButtons(true, controllerState.mimic);
        TiniesInput.subDPad(true, controllerState.mimic);
        TiniesInput.subTriggers(true, controllerState.mimic);
    }

    private void OnDestroy()
    {
        if (controllerState == null)
        {
            return;
        }
        TiniesInput.subButtons(false, controllerState.mimic);
        TiniesInput.subDPad(false, controllerState.mimic);
        TiniesInput.subTriggers(false, controllerState.mimic);
    }
}
