using DalteLix.UIComponent;
using UnityEngine;

/// <summary>
/// The decorator of the village: its main menu (the free cursor) opens the construction menu
/// ("ConstructionMenu") or the mood menu of the zone under the cursor ("MoodMenu"); a menu that
/// closes gives the hand back to the main menu. The pad goes to the menu shown.
/// </summary>
public class OverlayDecorator : TiniesOverlay, IUIComponentMediator
{
    [SerializeField]
    UIOverlaySubscreen mainMenu;
    [SerializeField]
    UIDecoratorConstructionMenu constructionMenu;
    [SerializeField]
    UIDecoratorMoodMenu moodMenu;

    UIOverlaySubscreen active;

    protected override void reactBeforeOpening()
    {
        base.reactBeforeOpening();
        mainMenu.Init();
        mainMenu.SetMediator(this);
        constructionMenu.Init();
        constructionMenu.SetMediator(this);
        show(mainMenu);
    }

    void show(UIOverlaySubscreen menu)
    {
        if (active != null)
        {
            active.Deselect();
            active.DisappearInstantly();
        }
        active = menu;
        active.AppearInstantly();
        active.Select();
    }

    public void Notify(UIComponent sender, string eventName)
    {
        switch (eventName)
        {
            case "ConstructionMenu":
                show(constructionMenu);
                break;
            case "MoodMenu":
                moodMenu.Init();
                moodMenu.SetMediator(this);
                show(moodMenu);
                break;
            case UIOverlaySubscreen.notif_subclose:
                show(mainMenu);
                break;
            case "HideAndLock":
                setInteractable(false);
                break;
            case "ShowAndUnlock":
                setInteractable(true);
                break;
            case "Close":
                close();
                break;
        }
    }

    /// <summary>
    /// The construction camera frames the buildable.
    /// </summary>
    public void alignCameraToBuildable(OisterBuildable buildable)
    {
        var vcam = TiniesConstructionManager.instance.constructionVCam;
        if (vcam != null && buildable != null)
        {
            vcam.Follow = buildable.transform;
        }
    }

    /// <summary>
    /// The tiny of the player goes to where the built buildable receives it.
    /// </summary>
    public void alignActiveMerlieToBuilder(OisterBuildable buildable)
    {
        var tiny = TinySelector.instance.getCurrentTiny();
        if (tiny != null && buildable.onPlacedSpawn != null)
        {
            tiny.spawnAt(buildable.onPlacedSpawn.position);
        }
    }

    protected override void inputHorizontal(InputJoystickSide joy, int direction)
    {
        active.processInputHorizontal(joy, direction);
    }

    protected override void inputVertical(InputJoystickSide joy, int direction)
    {
        active.processInputVertical(joy, direction);
    }

    protected override bool OnButtonReleased(InputButtons type)
    {
        return active.processButtonRelease(type);
    }
}
