using System;
using DalteLix.UIComponent;
using UnityEngine;

/// <summary>
/// The first panel of the home screen: its entries (continue, new game, settings, credits, exit…)
/// in a column. The left stick moves the focus over the visible entries; validation tells the
/// mediator the notification of the focused entry. The continue entry shows only when asked.
/// </summary>
public class UiSettingsHome : UIOverlaySubscreen
{
    public const string notif_continue = "CONTINUE";

    [Serializable]
    public struct Entry
    {
        public string notification;
        public UIComponent button;
    }

    [SerializeField]
    private Entry[] entries;
    [SerializeField]
    private UIComponent footerBar;

    private int focused = -1;

    public UIComponent FooterBar => footerBar;

    /// <summary>
    /// Continue is offered when a save slot holds a played game.
    /// </summary>
    public bool mustDisplayContinueButton()
    {
        return SaveSlots.hasAnyProgress();
    }

    public override void Init()
    {
        base.Init();
        setupContinue(mustDisplayContinueButton());
    }

    public void setupContinue(bool available)
    {
        foreach (var entry in entries)
        {
            if (entry.notification != notif_continue || entry.button == null)
            {
                continue;
            }
            if (available)
            {
                entry.button.AppearInstantly();
            }
            else
            {
                entry.button.DisappearInstantly();
            }
        }
        if (Selected && !isVisible(focused))
        {
            focus(firstVisible());
        }
    }

    public override void Select()
    {
        base.Select();
        if (footerBar != null)
        {
            footerBar.AppearInstantly();
        }
        focus(isVisible(focused) ? focused : firstVisible());
    }

    public override void Deselect()
    {
        base.Deselect();
        if (isVisible(focused))
        {
            entries[focused].button.Deselect();
        }
    }

    public override bool processInputVertical(InputJoystickSide joy, int direction)
    {
        if (!CanInput() || joy != InputJoystickSide.LEFT || direction == 0)
        {
            return base.processInputVertical(joy, direction);
        }
        // up goes to the entry above, that is the previous one
        for (int i = focused - direction; i >= 0 && i < entries.Length; i -= direction)
        {
            if (isVisible(i))
            {
                focus(i);
                break;
            }
        }
        return true;
    }

    protected override bool onInputValidation()
    {
        if (!isVisible(focused))
        {
            return false;
        }
        SendNotification(entries[focused].notification);
        return true;
    }

    /// <summary>
    /// The first panel has nothing to go back to.
    /// </summary>
    protected override bool onInputClose()
    {
        return false;
    }

    private bool isVisible(int index)
    {
        return index >= 0 && index < entries.Length
            && entries[index].button != null && entries[index].button.gameObject.activeSelf;
    }

    private int firstVisible()
    {
        for (int i = 0; i < entries.Length; i++)
        {
            if (isVisible(i))
            {
                return i;
            }
        }
        return -1;
    }

    private void focus(int index)
    {
        if (focused >= 0 && focused < entries.Length && entries[focused].button != null)
        {
            entries[focused].button.Deselect();
        }
        focused = index;
        if (focused >= 0)
        {
            entries[focused].button.Select();
        }
    }
}
