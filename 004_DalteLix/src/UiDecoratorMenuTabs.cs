/*
 * Forwards stick and button input to the active tab, and cycles the active tab on the shoulder
 * buttons, wrapping at both ends. Switching deselects and hides the old tab, then shows and
 * selects the new one. Notifications from tabs come back here, since each tab's mediator is this
 * menu.
 */
using DalteLix.UIComponent;
using UnityEngine;

/// <summary>
/// Menu of the decorator made of tabs, one shown at a time: the shoulder buttons go to the tab
/// before or after ("TAB_SWITCHING"), the other input goes to the tab shown. A tab that closes
/// closes the menu.
/// </summary>
public class UiDecoratorMenuTabs : UIOverlaySubscreen
{
    public const string notif_tab_switching = "TAB_SWITCHING";

    [SerializeField]
    UIOverlaySubscreen[] tabs;

    int activeIndex;

    /// <summary>
    /// Needs at least one tab; the index starts at 0.
    /// </summary>
    public UIOverlaySubscreen ActiveTab => tabs[activeIndex];

    public OverlayDecorator ODecorator => Overlay as OverlayDecorator;

    public override void Init()
    {
        foreach (var tab in tabs)
        {
            // Tabs are added as children before base.Init runs, and their mediator is set only
            // after it.
            AddChild(tab);
        }
        base.Init();
        foreach (var tab in tabs)
        {
            tab.SetMediator(this);
        }
    }

    public override void Select()
    {
        base.Select();
        ActiveTab.AppearInstantly();
        ActiveTab.Select();
    }

    public override void Deselect()
    {
        ActiveTab.Deselect();
        ActiveTab.DisappearInstantly();
        base.Deselect();
    }

    void switchTab(int direction)
    {
        ActiveTab.Deselect();
        ActiveTab.DisappearInstantly();
        // Adding the length keeps the sum non-negative before the modulo. With 3 tabs, going back
        // from 0 gives (0 - 1 + 3) % 3 = 2.
        activeIndex = (activeIndex + direction + tabs.Length) % tabs.Length;
        ActiveTab.AppearInstantly();
        ActiveTab.Select();
        // The sender is the newly shown tab.
        Notify(ActiveTab, notif_tab_switching);
    }

    public override bool processInputHorizontal(InputJoystickSide joy, int direction)
    {
        return ActiveTab.processInputHorizontal(joy, direction);
    }

    public override bool processInputVertical(InputJoystickSide joy, int direction)
    {
        return ActiveTab.processInputVertical(joy, direction);
    }

    protected override bool processButtonReleased(InputButtons button)
    {
        switch (button)
        {
            case InputButtons.BL:
                switchTab(-1);
                return true;
            case InputButtons.BR:
                switchTab(1);
                return true;
        }
        // Other buttons go to the active tab first, and only unhandled ones reach the base screen.
        if (ActiveTab.processButtonRelease(button))
        {
            return true;
        }
        return base.processButtonReleased(button);
    }

    protected override bool reactNotif(UIComponent sender, string eventName)
    {
        // Only a close from the shown tab closes the menu; other senders fall through to the base
        // handler.
        if (eventName == notif_subclose && sender == ActiveTab)
        {
            doClose();
            return true;
        }
        return base.reactNotif(sender, eventName);
    }
}
