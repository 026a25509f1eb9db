using System;

namespace DalteLix.Tico
{
    /// <summary>
    /// An outcome on the game, set in the inspector ([SerializeReference] arrays): Execute does it.
    /// </summary>
    [Serializable]
    public abstract class Ticout
    {
        public abstract void Execute();
    }
}
