using UnityEngine;

namespace DalteLix.Chronos
{
    /// <summary>
    /// Sheet of how a feature is used over the game.
    /// </summary>
    public class DataSheetUsage : ScriptableObject
    {
    }
}
