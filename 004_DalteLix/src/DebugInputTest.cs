using UnityEngine;

/// <summary>
/// Temporary classes while so many input features,
/// could be the start of a new global controller class per feature to agglo everything ?
/// </summary>
public class DebugInputTest : TiniesObject {

    protected override void setupLate() {
        base.setupLate();
        // Opens the input controller overlay once late setup runs.
        TiniesOverlay.openOverlay(TiniesOverlays.inputController, null);
    }
}
