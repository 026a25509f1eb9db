using fwp.verbosity;
using UnityEngine;

/// <summary>
/// The game's log sections: flow lines always go to the log, a section's detailed logs only while
/// it is toggled (through Verbosity).
/// </summary>
public static class Terbosity
{
    public static bool Save => IsToggled(TerbositySection.save);
    public static bool Construction => IsToggled(TerbositySection.construction);
    public static bool Interactor => IsToggled(TerbositySection.interactor);
    public static bool Input => IsToggled(TerbositySection.input);

    public static bool IsToggled(TerbositySection section) => Verbosity.isToggled(section);

    /// <summary>
    /// One step of the game's flow, e.g. "[precheck] start".
    /// </summary>
    public static void flow(string context, string message)
    {
        Debug.Log("[" + context + "] " + message);
    }
}
