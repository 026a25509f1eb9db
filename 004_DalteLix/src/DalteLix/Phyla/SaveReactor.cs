using UnityEngine;

namespace DalteLix.Phyla
{
    public class SaveReactor : TiniesObject
    {
        /// <summary>
        /// Holds the reference only; nothing in this class reads it.
        /// </summary>
        public SaveChecker checker;
    }
}
