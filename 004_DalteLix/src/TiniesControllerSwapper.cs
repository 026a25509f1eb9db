using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// The device the player uses, keyboard or pad (the one that sent input last, a pad counting from
/// when it was connected; looked at once a frame and when a device comes or goes), and the objects
/// whose icons follow it: they swap them when it changes.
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

    static double padSince;

    static TiniesControllerSwapper()
    {
        InputSystem.onDeviceChange += (device, change) =>
        {
            if (device is Gamepad && change == InputDeviceChange.Added) padSince = Time.realtimeSinceStartupAsDouble;
            refresh();
        };
    }

    static void refresh()
    {
        Gamepad pad = Gamepad.current;
        Keyboard kb = Keyboard.current;
        bool keyboard = pad == null || kb != null && kb.lastUpdateTime > System.Math.Max(pad.lastUpdateTime, padSince);
        if (keyboard == IsKeyboardFocused) return;
        IsKeyboardFocused = keyboard;
        reactors.RemoveAll(r => r is Object o && o == null);
        foreach (var reactor in reactors.ToArray()) reactor.doSwapControllerIcons();
    }

    public static void subReact(iControllerSwapper reactor, bool sub)
    {
        reactors.Remove(reactor);
        if (!sub) return;
        reactors.Add(reactor);
        reactor.doSwapControllerIcons();
        if (watcher != null) return;
        watcher = new GameObject(nameof(TiniesControllerSwapper));
        watcher.AddComponent<Watcher>();
        Object.DontDestroyOnLoad(watcher);
    }

    class Watcher : MonoBehaviour
    {
        void Update() => refresh();
    }

    /// <summary>
    /// The icons of the device used, from the input map; null when no input map holds them.
    /// </summary>
    public static DataControllerBlueprint GetActiveController()
    {
        var map = TiniesInputMap.instance;
        if (map == null) return null;
        return IsKeyboardFocused ? map.iconsKeyboard : map.iconsGamepad;
    }

    /// <summary>
    /// The keyboard's icons while the keyboard is the device used, else null.
    /// </summary>
    public static DataControllerIconsKeyboard ExtractKeyboard() => GetActiveController() as DataControllerIconsKeyboard;
}
