using System;
using System.Collections.Generic;

namespace fwp.verbosity
{
    /// <summary>
    /// Log toggles of any enum (VerbosityUniversal, TerbositySection, …), for this run.
    /// </summary>
    public static class Verbosity
    {
        static readonly HashSet<Enum> toggled = new HashSet<Enum>();

        public static bool isToggled(Enum value) => toggled.Contains(value);

        public static void toggle(Enum value)
        {
            if (!toggled.Remove(value)) {
                toggled.Add(value);
            }
        }

        /// <summary>
        /// Switches off every toggle of that enum type.
        /// </summary>
        public static void clear(Type enumType)
        {
            toggled.RemoveWhere(v => v.GetType() == enumType);
        }
    }
}
