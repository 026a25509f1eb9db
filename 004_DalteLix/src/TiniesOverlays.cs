/// <summary>
/// The overlays that TiniesOverlay.openOverlay opens, each held by a loaded scene under the name
/// "overlay_" + the value.
/// </summary>
public enum TiniesOverlays
{
    video,
    credits,
    cooking,
    codex,
    inputController
}
