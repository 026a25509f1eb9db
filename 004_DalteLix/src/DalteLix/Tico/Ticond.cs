using System;

namespace DalteLix.Tico
{
    /// <summary>
    /// A condition on the game's state, set in the inspector ([SerializeReference] arrays).
    /// Subclasses decide in EvalSatisfied.
    /// </summary>
    [Serializable]
    public abstract class Ticond
    {
        public bool IsSatisfied()
        {
            return EvalSatisfied();
        }

        protected abstract bool EvalSatisfied();

        public virtual string stringify()
        {
            return GetType().Name;
        }
    }
}
