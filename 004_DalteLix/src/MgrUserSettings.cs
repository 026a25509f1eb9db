using UnityEngine;

namespace fwp.settings
{
    /// <summary>
    /// The user's settings of this device, kept in the player prefs.
    /// </summary>
    public static class MgrUserSettings
    {
        public static string getString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void setString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }
    }
}
