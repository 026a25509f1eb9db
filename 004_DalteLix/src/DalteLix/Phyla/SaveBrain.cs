/*
 * Empty component marked obsolete, deriving from TiniesObject, with no members of its own.
 */
using selnelix.save;
using DalteLix.Map;
using UI.Runtime;
using UnityEngine;

namespace DalteLix.Phyla
{
    [System.Obsolete]
    public class SaveBrain : TiniesObject
    {
    }
}
