/// <summary>
/// The overlays that TiniesOverlay.openOverlay opens, each in a scene of its own named
/// "overlay_" + the value.
/// </summary>
public enum TiniesOverlays
{
    video,
    credits,
    cooking,
    codex
}
