using DalteLix.UIComponent;
using UnityEngine;

/// <summary>
/// The decorator of the village: its main menu (the free cursor) opens the construction menu
/// ("ConstructionMenu") or the mood menu of the zone under the cursor ("MoodMenu"); a menu that
/// closes gives the hand back to the main menu. The pad goes to the menu shown. While the view is
/// unlocked ("UnlockCamera", until "LockCamera" or a buildable framed), the left stick moves it.
/// </summary>
public class OverlayDecorator : TiniesOverlay, IUIComponentMediator
{
    [SerializeField]
    UIOverlaySubscreen mainMenu;
    [SerializeField]
    UIDecoratorConstructionMenu constructionMenu;
    [SerializeField]
    UIDecoratorMoodMenu moodMenu;

    /// <summary>
    /// World units a second that the left stick, pushed all the way, moves the view.
    /// </summary>
    const float view_speed = 10f;

    UIOverlaySubscreen active;

    bool viewUnlocked;
    // the view: the follow target that the construction camera has at opening, else a point of its own
    Transform viewTarget;
    Vector3 view;

    protected override void reactBeforeOpening()
    {
        base.reactBeforeOpening();
        var vcam = TiniesConstructionManager.instance.constructionVCam;
        viewTarget = vcam != null ? vcam.Follow : null;
        view = viewTarget != null ? viewTarget.position : Vector3.zero;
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
            case "UnlockCamera":
                viewUnlocked = true;
                if (viewTarget != null)
                    TiniesConstructionManager.instance.constructionVCam.Follow = viewTarget;
                break;
            case "LockCamera":
                viewUnlocked = false;
                break;
        }
    }

    /// <summary>
    /// The construction camera frames the buildable ("LockCameraOnBuildable"): the view is locked.
    /// </summary>
    public void alignCameraToBuildable(OisterBuildable buildable)
    {
        viewUnlocked = false;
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

    protected override bool inputDPad(InputDPad type, bool status)
    {
        return active.processDpad(type, status);
    }

    /// <summary>
    /// The left stick moves the unlocked view; a menu that follows it is told where it stands.
    /// </summary>
    protected override void updateInteractable()
    {
        Vector2 stick = joysticks[(int)InputJoystickSide.LEFT];
        if (!viewUnlocked || stick == Vector2.zero)
            return;
        view += (Vector3)(stick * view_speed * Time.unscaledDeltaTime);
        if (viewTarget != null)
            viewTarget.position = view;
        (active as IUIDecoratorUpdatable)?.OnCameraPositionUpdated(view);
    }
}
