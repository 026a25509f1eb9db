using System;
using System.Collections.Generic;
using System.Linq;
using fwp.screens;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UI.Runtime
{
    /// <summary>
    /// A screen opened over the game, from its own scene loaded beside the others. Once closed,
    /// its scene is unloaded.
    /// </summary>
    public class TiniesOverlay : TiniesScreenInteractive
    {
        const string scene_prefix = "overlay_";

        /// <summary>
        /// Callbacks waiting for the overlay of a scene being loaded, by scene name.
        /// </summary>
        static readonly Dictionary<string, List<Action<TiniesOverlay>>> pending = new Dictionary<string, List<Action<TiniesOverlay>>>();

        /// <summary>
        /// The first screen alive of type T (an overlay or any other screen), null when none.
        /// </summary>
        public static T get<T>() where T : TiniesScreenInteractive
        {
            return screens.OfType<T>().FirstOrDefault(s => s != null);
        }

        /// <summary>
        /// Opens the overlay: onCreated gets it as soon as it exists, before it opens (so it can
        /// be fed), or at once when it is already there. Its scene is loaded when needed.
        /// </summary>
        public static void openOverlay<T>(TiniesOverlays overlay, Action<T> onCreated) where T : TiniesOverlay
        {
            string scene = scene_prefix + overlay;
            Action<TiniesOverlay> callback = ovl =>
            {
                if (ovl is T typed)
                    onCreated?.Invoke(typed);
                else
                    Debug.LogError($"overlay {scene} is a {ovl.GetType().Name}, not a {typeof(T).Name}", ovl);
            };

            var present = screens.OfType<TiniesOverlay>().FirstOrDefault(o => o != null && o.gameObject.scene.name == scene);
            if (present != null)
            {
                callback(present);
                present.open();
                return;
            }

            if (pending.TryGetValue(scene, out var waiting))
            {
                waiting.Add(callback);
                return;
            }
            pending[scene] = new List<Action<TiniesOverlay>> { callback };
            if (SceneManager.LoadSceneAsync(scene, LoadSceneMode.Additive) == null)
            {
                // no such scene in the build (already logged): nobody will come
                pending.Remove(scene);
            }
        }

        protected override void screenCreated()
        {
            base.screenCreated();
            string scene = gameObject.scene.name;
            if (scene == null || !pending.TryGetValue(scene, out var waiting))
                return;
            pending.Remove(scene);
            foreach (var callback in waiting)
            {
                callback(this);
            }
        }

        protected override void unload()
        {
            if (gameObject.scene.name != null && gameObject.scene.name.StartsWith(scene_prefix))
            {
                SceneManager.UnloadSceneAsync(gameObject.scene);
                return;
            }
            base.unload();
        }
    }
}
