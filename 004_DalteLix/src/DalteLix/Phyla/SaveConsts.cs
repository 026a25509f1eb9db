/*
 * Holds two integer save-format version constants on an otherwise empty MonoBehaviour.
 */
using selnelix.save;


using UnityEngine;

namespace DalteLix.Phyla
{
    public class SaveConsts : MonoBehaviour
    {
        public const int save_version_release = 15;
        public const int save_version_village = 16;
    }
}
