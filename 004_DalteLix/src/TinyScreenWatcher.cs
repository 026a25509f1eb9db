using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace fwp.screens
{
    /// <summary>
    /// Calls a screen by its TinyScreen: a screen of that scene already there is opened again,
    /// otherwise its scene is loaded alone (the screen opens itself once loaded). The caller is
    /// told when the screen is loaded, opened and closed (each callback may be null).
    /// </summary>
    public static class TinyScreenWatcher
    {
        const string scene_prefix = "screen_";

        class Call
        {
            public string scene;
            public TiniesScreenInteractive screen;
            public Action<TiniesScreenInteractive> onLoaded;
            public Action<TiniesScreenInteractive> onOpened;
            public Action<TiniesScreenInteractive> onClosed;
        }

        static readonly List<Call> calls = new List<Call>();

        public static string getSceneName(TinyScreen screen)
        {
            return scene_prefix + screen;
        }

        public static void callScreen(TinyScreen screen,
            Action<TiniesScreenInteractive> onLoaded,
            Action<TiniesScreenInteractive> onOpened,
            Action<TiniesScreenInteractive> onClosed)
        {
            // calls whose screen was destroyed without closing are over
            calls.RemoveAll(c => (object)c.screen != null && c.screen == null);

            var call = new Call
            {
                scene = getSceneName(screen),
                onLoaded = onLoaded,
                onOpened = onOpened,
                onClosed = onClosed
            };
            calls.Add(call);

            var present = TiniesScreenInteractive.screens.Find(s => s != null && s.gameObject.scene.name == call.scene);
            if (present == null)
            {
                Debug.Log("screens : loading " + call.scene);
                if (SceneManager.LoadSceneAsync(call.scene) == null)
                {
                    // no such scene in the build (already logged)
                    calls.Remove(call);
                }
                return;
            }

            call.screen = present;
            onLoaded?.Invoke(present);
            if (present.isOpened())
                onOpened?.Invoke(present);
            else
                present.open();
        }

        internal static void reactLoaded(TiniesScreenInteractive screen)
        {
            string scene = screen.gameObject.scene.name;
            foreach (var call in calls.ToArray())
            {
                if (call.screen != null || call.scene != scene)
                    continue;
                call.screen = screen;
                call.onLoaded?.Invoke(screen);
            }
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
