/*
 * On each interactable update, reads the raw controls from the TinySelector singleton. It copies
 * the four face-button states and the four d-pad states onto matching UI widgets, so the on-screen
 * pad mirrors the physical one.
 */
using DalteLix.Singleton;
using UnityEngine;

/// <summary>
/// This unit has the purpose of displaying the business logic info about the controller input.
/// </summary> 
public class OverlayController : TiniesOverlay
{

    #region the pad and d-pad
    [Header("pad")]
    public UiControllerButton pad_north;
    public UiControllerButton pad_west;
    public UiControllerButton pad_east;
    public UiControllerButton pad_south;

    [Header("d-pad")]
    public UiControllerButton dpad_north;
    public UiControllerButton dpad_west;
    public UiControllerButton dpad_east;
    public UiControllerButton dpad_south;

    protected override void updateInteractable()
    {
        base.updateInteractable();

        var _controller = TinySelector.instance.getRawControls();
        // With no controls available, the widgets keep whatever state they last showed.
        if (_controller == null)
            return;

        // Each widget takes the state of the same-named control, so all eight fields must be
        // assigned.
        pad_north.setState(_controller.pad_north);
        pad_east.setState(_controller.pad_east);
        pad_west.setState(_controller.pad_west);
        pad_south.setState(_controller.pad_south);

        dpad_north.setState(_controller.dpad_north);
        dpad_east.setState(_controller.dpad_east);
        dpad_west.setState(_controller.dpad_west);
        dpad_south.setState(_controller.dpad_south);
    }
    #endregion
}
