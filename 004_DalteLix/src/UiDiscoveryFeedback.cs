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

    /// <summary>
    /// A signature just discovered (its unlock reached).
    /// </summary>
    public void callDiscover(SignatureEncyclopedia signature)
    {
        show("discover " + signature.Identity);
    }

    /// <summary>
    /// A piece of a signature picked up, not yet enough to discover it.
    /// </summary>
    public void callTrinket(SignatureEncyclopedia signature)
    {
        show("trinket " + signature.Identity);
    }

    public void callUnlockOrnament()
    {
        show("ornaments");
    }

    public void callPowerUpgrade(GameplayFeaturePower power)
    {
        show("power upgrade " + power);
    }

    void show(string what)
    {
        Debug.Log("feedback." + what, this);
        gameObject.SetActive(true);
    }
}
