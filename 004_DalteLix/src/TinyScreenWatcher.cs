using System;
using System.Collections.Generic;
using UnityEngine;

namespace fwp.screens
{
    /// <summary>
    /// Calls a screen by its TinyScreen: the screen of that name ("screen_" + the value) that a
    /// loaded scene holds opens (a closed one included: its object is off). The caller is told when
    /// the screen is found, opened and closed (each callback may be null).
    /// </summary>
    public static class TinyScreenWatcher
    {
        const string screen_prefix = "screen_";

        class Call
        {
            public TiniesScreenInteractive screen;
            public Action<TiniesScreenInteractive> onOpened;
            public Action<TiniesScreenInteractive> onClosed;
        }

        static readonly List<Call> calls = new List<Call>();

        public static string getScreenName(TinyScreen screen)
        {
            return screen_prefix + screen;
        }

        public static void callScreen(TinyScreen screen,
            Action<TiniesScreenInteractive> onLoaded,
            Action<TiniesScreenInteractive> onOpened,
            Action<TiniesScreenInteractive> onClosed)
        {
            // calls whose screen was destroyed without closing are over
            calls.RemoveAll(c => c.screen == null);

            string uid = getScreenName(screen);
            var present = TiniesScreenInteractive.screens.Find(s => s != null && s.name == uid);
            if (present == null)
            {
                Debug.LogError("screens : no " + uid + " in the loaded scenes");
                return;
            }

            calls.Add(new Call { screen = present, onOpened = onOpened, onClosed = onClosed });
            onLoaded?.Invoke(present);
            if (present.isOpened())
                onOpened?.Invoke(present);
            else
                present.open();
        }

        internal static void reactOpened(TiniesScreenInteractive screen)
        {
            foreach (var call in calls.ToArray())
            {
                if (call.screen == screen)
                    call.onOpened?.Invoke(screen);
            }
        }

        /// <summary>
        /// A closed screen ends the calls that were bound to it.
        /// </summary>
        internal static void reactClosed(TiniesScreenInteractive screen)
        {
            foreach (var call in calls.ToArray())
            {
                if (call.screen != screen)
                    continue;
                calls.Remove(call);
                call.onClosed?.Invoke(screen);
            }
        }
    }
}
