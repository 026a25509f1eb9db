using UnityEngine;

/// <summary>
/// A scene object that reacts to the pad: once set up, when its feature is available, it is
/// queued in the TinySelector among the absorbs without absorbing, so it sees the input before
/// the controllables and lets through what it does not use.
/// </summary>
public abstract class SelectableInputReactor : TiniesObject, ISelectableAbsorb, ISelectableInput
{
    protected virtual bool isFeatureAvailable()
    {
        return true;
    }

    protected override void setupDelayed()
    {
        base.setupDelayed();
        if (isFeatureAvailable())
        {
            TinySelector.instance?.queueSelection(this, false);
        }
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        TinySelector.instance?.unqueueSelection(this);
    }

    public bool IsSelectable()
    {
        return isActiveAndEnabled;
    }

    public bool isAbsorb()
    {
        return false;
    }

    public void onSelected()
    {
    }

    public void onUnselected()
    {
    }

    public virtual bool onButton(InputButtons type, bool status)
    {
        return false;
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
