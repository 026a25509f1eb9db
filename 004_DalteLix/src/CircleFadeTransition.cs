using DalteLix.Singleton;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The circle transition over the screen: the mask around a circle that closes on a point and
/// opens back.
/// </summary>
public class CircleFadeTransition : SingletonMono<CircleFadeTransition>
{
    [SerializeField]
    private Image mask;

    /// <summary>
    /// The screen is shown at once: the circle is open, its mask off.
    /// </summary>
    public void forceVisible()
    {
        mask.gameObject.SetActive(false);
    }
}
