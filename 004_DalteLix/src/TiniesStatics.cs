using UnityEngine;

/// <summary>
/// What the running build is: platform, debug or release, demo, and the features it turns on.
/// </summary>
public static class TiniesStatics
{
    public static bool IsDebug => Debug.isDebugBuild;
    public static bool IsRelease => !Debug.isDebugBuild;

    public static bool IsDemo {
        get {
#if DEMO
            return true;
#else
            return false;
#endif
        }
    }

    public static bool IsSwitchPlatform => Application.platform == RuntimePlatform.Switch;
    public static bool IsConsole => Application.isConsolePlatform;
    public static bool IsWindows => Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor;
    public static bool IsLinux => Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.LinuxEditor;

    /// <summary>
    /// A demo build reboots to the home menu when left alone.
    /// </summary>
    public static bool AutoRebootOnInactivity => IsDemo;

    public static bool FeatureDecoratorMood => true;

    /// <summary>
    /// The partner video that follows the intro of a new game: off in this build.
    /// </summary>
    public static bool ArteVideoAfterNewGame => false;
}
