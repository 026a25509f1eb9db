/*
 * A demo-only input reactor that sends the game back to the home screen. It fires when START is
 * released, auto-reboot on inactivity is on and the pause overlay opener is disabled. A context
 * menu entry forces the same path.
 */
using UnityEngine;


public class SelectableDemoReboot : SelectableInputReactor
{

    public SelectablePauseOverlayOpener pauseOpener;

    protected override bool isFeatureAvailable()
    {
        return TiniesStatics.IsDemo;
    }

    protected override void validateInstance(bool force = false)
    {
        base.validateInstance(force);
        if (this.pauseOpener == null)
        {
            // Falls back to the first opener found in the scene. If it stays null, onButton always
            // returns false.
            this.pauseOpener = GameObject.FindObjectOfType<SelectablePauseOverlayOpener>();
        }
    }

    protected override void setupLate()
    {
        base.setupLate();
        // With auto-reboot off, the whole object is switched off after late setup.
        if (!TiniesStatics.AutoRebootOnInactivity)
        {
            this.gameObject.SetActive(false);
        }
    }

    public override bool onButton(InputButtons type, bool status)
    {
        if (this.pauseOpener != null)
        {
            if (TiniesStatics.AutoRebootOnInactivity)
            {
                if (type == InputButtons.START)
                {
                    // Only the release counts, not the press.
                    if (status == false)
                    {
                        if (this.pauseOpener.isDisabled() == false)
                        {
                            // With pause still active, the button isn't consumed and returns
                            // false.
                            Debug.LogWarning("demo reboot : /! pause is still active");
                        }
                        else
                        {
                            Debug.LogWarning("DEMO REBOOT : calling home");
                            this.callHome();
                            return true;
                        }

                    }
                }
            }
        }
        return false;
    }

    [ContextMenu("force home")]
    void cmForceHome()
    {
        Debug.LogWarning("demo reboot : FORCE home");
        this.callHome();
    }

    private void callHome()
    {
        Debug.LogWarning("demo.reboot\tcall home");
        // The button path and the context menu both end here.
        this.enabled = false;
        ScreenHomeMenu.callHomeScreen();
    }
}
