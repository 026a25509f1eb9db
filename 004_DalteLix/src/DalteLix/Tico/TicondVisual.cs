using System;
using UnityEngine;

namespace DalteLix.Tico
{
    /// <summary>
    /// A condition that shows itself as a badge (icons, counts) to the player.
    /// </summary>
    [Serializable]
    public abstract class TicondVisual : Ticond
    {
        /// <summary>
        /// Builds the badge of the condition under parent.
        /// </summary>
        public Transform CreateVisual(Transform parent)
        {
            return BuildVisual(new TicondVisualBuilder(parent));
        }

        protected abstract Transform BuildVisual(TicondVisualBuilder builder);
    }
}
