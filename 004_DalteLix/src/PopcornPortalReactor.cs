using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Jumps the timeline of its popcorn to a marker named by an iso: each marker is an iso and a
/// time of the timeline. The last iso jumped to is kept until cleared.
/// </summary>
public class PopcornPortalReactor : MonoBehaviour
{
    [System.Serializable]
    public struct Marker
    {
        public string iso;
        public double time;
    }

    [SerializeField]
    Marker[] markers;

    [SerializeField, ReadOnly]
    string iso;

    /// <summary>
    /// Jumps to the marker of that iso (a warning when there is none).
    /// </summary>
    public void jumpTo(string markerIso)
    {
        foreach (var m in markers)
        {
            if (m.iso != markerIso)
            {
                continue;
            }
            iso = markerIso;
            var director = GetComponentInParent<PlayableDirector>();
            if (director != null)
            {
                director.time = m.time;
            }
            return;
        }
        Debug.LogWarning("popcorn.portal : no marker " + markerIso, this);
    }

    public void clearIso()
    {
        iso = null;
    }
}
