using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The device the player uses, keyboard or pad (the one that sent input last, looked at once a
/// frame), and the objects whose icons follow it: they swap them when it changes.
/// </summary>
public static class TiniesControllerSwapper
{
    public interface iControllerSwapper
    {
        void doSwapControllerIcons();
    }

    static readonly List<iControllerSwapper> reactors = new List<iControllerSwapper>();
    static GameObject watcher;

    public static bool IsKeyboardFocused { get; private set; } = true;

    public static void subReact(iControllerSwapper reactor, bool sub)
    {
        reactors.Remove(reactor);
        if (!sub) return;
        reactors.Add(reactor);
        if (watcher != null) return;
        watcher = new GameObject(nameof(TiniesControllerSwapper));
        watcher.AddComponent<Watcher>();
        Object.DontDestroyOnLoad(watcher);
    }

    class Watcher : MonoBehaviour
    {
        void Update()
        {
            Gamepad pad = Gamepad.current;
            Keyboard kb = Keyboard.current;
            bool keyboard = pad == null || kb != null && kb.lastUpdateTime >= pad.lastUpdateTime;
            if (keyboard == IsKeyboardFocused) return;
            IsKeyboardFocused = keyboard;
            foreach (var reactor in reactors.ToArray()) reactor.doSwapControllerIcons();
        }
    }
}
