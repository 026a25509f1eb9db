/*
 * Shows or hides the overlay's background or foreground roots through toggleRoots.
 */
using UnityEngine;

public partial class OverlayBenchmark : TiniesOverlay
{
    public void toggleBackground(bool value)
    {
        toggleRoots("_bg", value);
    }

    public void toggleForground(bool value)
    {
        toggleRoots("_fg", value);
    }
}
