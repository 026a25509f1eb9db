using System;
using DalteLix.Tico;

namespace DalteLix.Displayable
{
    /// <summary>
    /// Opens a hint of the common UI, closed by the player's validation.
    /// </summary>
    [Serializable]
    public class TicoutCallHintCardboard : Ticout
    {
        public string hint;
        public float validDelay = 1f;

        public override void Execute()
        {
            CommonUiMgr.instance.hints.getHint(hint)?.OpenValid(null, validDelay);
        }
    }
}
