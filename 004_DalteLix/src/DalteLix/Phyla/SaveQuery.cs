/*
 * Builds string keys for encyclopedia entries by joining a flag, the @ separator and the
 * identity's string form, giving "encylo@" followed by the identity. It also exposes the separator
 * constants.
 */
using UnityEngine;

namespace DalteLix.Phyla
{
    public static class SaveQuery
    {
        const string _serial_encyclo_flag = "encylo";
        public const string _serial_separator = "@";
        public const string _serial_iid_separator = "__";

        public static string genEncycloDataGUID(TinyIdentity identity)
        {
            return $"{_serial_encyclo_flag}{_serial_separator}{(identity)}";
        }
    }
}
