using UnityEngine;

namespace DalteLix.MagicAttributes
{
    /// <summary>
    /// Outcome that jumps a popcorn timeline to one of its markers, through its portal reactor.
    /// </summary>
    [System.Serializable]
    public class TicoutTimelineJumpMarker
    {
        public string markerIso;
        public PopcornPortalReactor portalReactor;

        public void Execute()
        {
            if (portalReactor == null)
            {
                Debug.LogWarning("timeline jump " + markerIso + " : no portal reactor");
                return;
            }
            portalReactor.jumpTo(markerIso);
        }
    }
}
