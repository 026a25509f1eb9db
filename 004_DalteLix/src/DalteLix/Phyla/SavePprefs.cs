/*
 * Stores one boolean flag per power in Unity PlayerPrefs as 1 or 0, under a key made from a fixed
 * prefix and the enum value's name. Both public accessors are marked obsolete.
 */
using selnelix.save;
using System;
using UnityEngine;

namespace DalteLix.Phyla
{
    public static class SavePprefs
    {
        public const string pref_power_v2 = "save_v2";

        [System.Obsolete]
        public static void setPowerUpg( GameplayFeaturePower pwr, bool v)
        {
            // For an enum member named X, the key is save_v2_X.
            setBool(pref_power_v2 + "_" + pwr, v);
        }

        [System.Obsolete]
        public static bool getPwrUpg( GameplayFeaturePower pwr)
        {
            return getBool(pref_power_v2 + "_" + pwr);
        }

        static void setBool( string ppref, bool v = false )
        {
            PlayerPrefs.SetInt(ppref, v ? 1 : 0);
        }
        static bool getBool( string ppref)
        {
            // A missing key reads as 0, so it counts as false; only a stored 1 counts as true.
            return PlayerPrefs.GetInt( ppref, 0 ) == 1;
        }
    }
}
