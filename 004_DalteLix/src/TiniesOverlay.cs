using System;
using System.Linq;
using fwp.screens;
using UnityEngine;

namespace UI.Runtime
{
    /// <summary>
    /// A screen opened over the game. The loaded scenes hold each overlay switched off, under the
    /// name "overlay_" + its TiniesOverlays value; opening it makes a live copy, which is destroyed
    /// once closed.
    /// </summary>
    public class TiniesOverlay : TiniesScreenInteractive
    {
        const string name_prefix = "overlay_";

        /// <summary>
        /// The first screen alive of type T (an overlay or any other screen), null when none.
        /// </summary>
        public static T get<T>() where T : TiniesScreenInteractive
        {
            return screens.OfType<T>().FirstOrDefault(s => s != null);
        }

        /// <summary>
        /// Opens the overlay: onCreated gets it before it opens (so it can be fed). The live one
        /// is reused while there is one.
        /// </summary>
        public static void openOverlay<T>(TiniesOverlays overlay, Action<T> onCreated) where T : TiniesOverlay
        {
            string uid = name_prefix + overlay;
            var ovl = screens.OfType<TiniesOverlay>().FirstOrDefault(o => o != null && o.name == uid);
            if (ovl == null)
            {
                var held = FindObjectsByType<TiniesOverlay>(FindObjectsInactive.Include, FindObjectsSortMode.None)
                    .FirstOrDefault(o => o.name == uid && !o.gameObject.activeSelf);
                if (held == null)
                {
                    Debug.LogError("overlay " + uid + " : none in the loaded scenes");
                    return;
                }
                ovl = Instantiate(held, held.transform.parent);
                ovl.name = uid;
                ovl.gameObject.SetActive(true);
            }

            if (ovl is T typed)
                onCreated?.Invoke(typed);
            else
                Debug.LogError($"overlay {uid} is a {ovl.GetType().Name}, not a {typeof(T).Name}", ovl);
            ovl.open();
        }

        public static void openOverlay(TiniesOverlays overlay, Action<TiniesOverlay> onCreated) => openOverlay<TiniesOverlay>(overlay, onCreated);

        protected override void unload()
        {
            Destroy(gameObject);
        }
    }
}
