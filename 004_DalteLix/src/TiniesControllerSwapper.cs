using System.Collections.Generic;
using UnityEngine.InputSystem;

/// <summary>
/// The device the player uses (a gamepad once one is connected, else the keyboard) and the
/// icons that follow it: each subscriber redraws when it subscribes and when a device comes or
/// goes.
/// </summary>
public static class TiniesControllerSwapper
{
    public interface iControllerSwapper
    {
        void doSwapControllerIcons();
    }

    static readonly List<iControllerSwapper> reactors = new List<iControllerSwapper>();

    static TiniesControllerSwapper()
    {
        InputSystem.onDeviceChange += (device, change) => swap();
    }

    public static void subReact(iControllerSwapper reactor, bool sub)
    {
        reactors.Remove(reactor);
        if (!sub) return;
        reactors.Add(reactor);
        reactor.doSwapControllerIcons();
    }

    static void swap()
    {
        reactors.RemoveAll(r => r is UnityEngine.Object o && o == null);
        foreach (var reactor in reactors.ToArray()) reactor.doSwapControllerIcons();
    }

    /// <summary>
    /// Null when no input map holds the icons.
    /// </summary>
    public static DataControllerBlueprint GetActiveController()
    {
        var map = TiniesInputMap.instance;
        if (map == null) return null;
        return Gamepad.current != null ? map.iconsGamepad : map.iconsKeyboard;
    }

    /// <summary>
    /// The keyboard's icons while the keyboard is the device used, else null.
    /// </summary>
    public static DataControllerIconsKeyboard ExtractKeyboard() => GetActiveController() as DataControllerIconsKeyboard;
}
