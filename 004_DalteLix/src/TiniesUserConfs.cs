/*
 * Each Conf pairs a label with a reader that runs on every stringify, so the text shows the
 * current value rather than one captured at startup. The static instances are built when the class
 * is first used. Volumes are floats that default to 1. Mute is an int where only 1 means true.
 * Language reads the same setting key LanguagesMind writes and shows "-" when it is unset.
 */
using System;
using fwp.localizator;
using fwp.settings;
using UnityEngine;

/// <summary>
/// The user's settings, each read where it is kept (the player prefs, the screen).
/// </summary>
public static class TiniesUserConfs
{
    public class Conf
    {
        private readonly string label;
        private readonly Func<string> read;

        public Conf(string label, Func<string> read)
        {
            this.label = label;
            this.read = read;
        }

        /// <summary>
        /// For example "fullscreen : True".
        /// </summary>
        public string stringify() => label + " : " + read();
    }

    /// <summary>
    /// The screen's resolution, among those of the monitor.
    /// </summary>
    public class ResolutionConf : Conf
    {
        public ResolutionConf() : base("resolution", () => Screen.currentResolution.ToString()) { }

        /// <summary>
        /// Its index in TonfScreenResolution.GetMonitorResolutions(false), -1 when not there.
        /// </summary>
        public int getDisplayResolutionIndex()
        {
            // Matches by string, so the index is -1 whenever the current resolution's text differs
            // from every entry.
            return Array.IndexOf(TonfScreenResolution.GetMonitorResolutions(false), Screen.currentResolution.ToString());
        }

        public void logDetails()
        {
            // Logs the index within the false list next to the full true list.
            Debug.Log(stringify() + " #" + getDisplayResolutionIndex() + " of " + string.Join(", ", TonfScreenResolution.GetMonitorResolutions(true)));
        }
    }

    public static readonly Conf conf_language = new Conf("language", () => MgrUserSettings.getString(LanguagesMind.setting_language, "-"));
    public static readonly Conf audio_volume_master = volume("audio_volume_master");
    public static readonly Conf audio_volume_music = volume("audio_volume_music");
    public static readonly Conf audio_volume_sfx = volume("audio_volume_sfx");
    /// <summary>
    /// Any stored int other than 1 reads as False.
    /// </summary>
    public static readonly Conf audio_global_mute = new Conf("audio_global_mute", () => (PlayerPrefs.GetInt("audio_global_mute", 0) == 1).ToString());
    public static readonly Conf graphics_screen_fullscreen = new Conf("fullscreen", () => Screen.fullScreen.ToString());
    public static readonly ResolutionConf graphics_screen_resolution = new ResolutionConf();

    /// <summary>
    /// The key serves as both the label and the prefs key, and a missing key reads as 1.
    /// </summary>
    private static Conf volume(string key) => new Conf(key, () => PlayerPrefs.GetFloat(key, 1f).ToString());
}
