using UnityEngine;

/// <summary>
/// The mark shown when the player discovers something.
/// </summary>
public class UiDiscoveryFeedback : MonoBehaviour
{
    /// <summary>
    /// The map has news: areas charted by the cartographer, hints placed by the observator.
    /// </summary>
    public void callMapReveal(bool carto, bool observator)
    {
        Debug.Log("feedback.map : carto?" + carto + " obs?" + observator, this);
        gameObject.SetActive(true);
    }
}
