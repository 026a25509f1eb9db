using System;
using System.Collections.Generic;
using DalteLix.UIComponent;
using UnityEngine;

/// <summary>
/// A panel of a screen or an overlay that takes the pad while selected: its owner hands it the
/// input (processInput…, processButtonRelease) and it reports whether it used it. The south
/// button validates, the east one closes: the panel hides and tells its mediator its close event
/// ("SubClose").
/// While selected, its input hints (GetInputs) are shown.
/// </summary>
public class UIOverlaySubscreen : UIComponent
{
    public const string notif_subclose = "SubClose";

    /// <summary>
    /// The input bar of the footer, and its close and valid hints.
    /// </summary>
    [Serializable]
    public class Footer
    {
        public UIComponentControllerInputBar bar;
        public UIComponentControllerInput close;
        public UIComponentControllerInput valid;
    }

    [SerializeField]
    protected Footer footer = new Footer();

    /// <summary>
    /// The overlay this panel belongs to.
    /// </summary>
    public TiniesOverlay Overlay => GetComponentInParent<TiniesOverlay>(true);

    [SerializeField, Tooltip("input hints shown while selected")]
    private UIComponentControllerInput[] inputs;

    private readonly List<UIComponentControllerInput> shownInputs = new List<UIComponentControllerInput>();

    protected virtual bool isVerbose()
    {
        return false;
    }

    public override void Select()
    {
        base.Select();
        footerRefresh();
    }

    public override void Deselect()
    {
        base.Deselect();
        foreach (var input in shownInputs)
        {
            if (input != null)
            {
                input.DisappearInstantly();
            }
        }
        shownInputs.Clear();
    }

    public virtual bool CanInput()
    {
        return Selected && gameObject.activeInHierarchy;
    }

    /// <summary>
    /// The input hints this panel offers now.
    /// </summary>
    protected virtual UIComponentControllerInput[] GetInputs()
    {
        return inputs ?? Array.Empty<UIComponentControllerInput>();
    }

    /// <summary>
    /// Shows the hints of GetInputs and hides those shown before that are no longer offered.
    /// </summary>
    protected void footerRefresh()
    {
        var offered = new List<UIComponentControllerInput>(GetInputs());
        offered.RemoveAll(input => input == null);
        foreach (var input in shownInputs)
        {
            if (input != null && !offered.Contains(input))
            {
                input.DisappearInstantly();
            }
        }
        foreach (var input in offered)
        {
            input.AppearInstantly();
        }
        shownInputs.Clear();
        shownInputs.AddRange(offered);
    }

    /// <summary>
    /// A horizontal step of a stick (-1 left, 1 right); true when used. The base uses none.
    /// </summary>
    public virtual bool processInputHorizontal(InputJoystickSide joy, int direction)
    {
        return false;
    }

    /// <summary>
    /// A vertical step of a stick (1 up, -1 down); true when used. The base uses none.
    /// </summary>
    public virtual bool processInputVertical(InputJoystickSide joy, int direction)
    {
        return false;
    }

    /// <summary>
    /// A direction of the cross pressed (status true) or released; true when used. The base uses
    /// none.
    /// </summary>
    public virtual bool processDpad(InputDPad dpad, bool status)
    {
        return false;
    }

    /// <summary>
    /// A released button, taken only when the panel can take input; true when used.
    /// </summary>
    public bool processButtonRelease(InputButtons button)
    {
        if (!CanInput())
        {
            return false;
        }
        return processButtonReleased(button);
    }

    protected virtual bool processButtonReleased(InputButtons button)
    {
        switch (button)
        {
            case InputButtons.PAD_SOUTH:
                return onInputValidation();
            case InputButtons.PAD_EAST:
                return onInputClose();
        }
        return false;
    }

    protected virtual bool onInputValidation()
    {
        return false;
    }

    protected virtual bool onInputClose()
    {
        doClose();
        return true;
    }

    /// <summary>
    /// What the mediator is told when the panel closes.
    /// </summary>
    protected virtual string GetCloseEvent()
    {
        return notif_subclose;
    }

    public void doClose()
    {
        Deselect();
        DisappearInstantly();
        SendNotification(GetCloseEvent());
    }
}
