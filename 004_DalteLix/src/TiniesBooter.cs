using System.Collections;
using fwp.screens;
using UnityEngine;

/// <summary>
/// The game's booter: the splash screens, then the home screen. A run started from a game's scene
/// has no booter: it is in game context.
/// </summary>
public class TiniesBooter : EngineBoot
{
    [SerializeField]
    private Splashscreens splashscreens;

    public static bool isGameContext()
    {
        return FindAnyObjectByType<TiniesBooter>() == null;
    }

    protected override IEnumerator execBoot()
    {
        if (!Splashscreens.SkipSplash)
        {
            Terbosity.flow("boot", "splashs");
            splashscreens.open();
            // a closed overlay is destroyed
            yield return new WaitUntil(() => splashscreens == null);
        }
        Terbosity.flow("boot", "home");
        TinyScreenWatcher.callScreen(TinyScreen.home_menu, null, null, null);
    }
}
