using Cinemachine;
using UnityEngine;

/// <summary>
/// The camera that looks at the world (eye), with its Cinemachine brain.
/// </summary>
public class TiniesCameraMgr : MonoBehaviour
{
    public static TiniesCameraMgr eye { get; private set; }

    public Camera uCamera => GetComponentInChildren<Camera>();

    public CinemachineBrain Brain => GetComponentInChildren<CinemachineBrain>();

    /// <summary>
    /// While the map shows, the eye holds still: its brain stops following.
    /// </summary>
    public void onMapActivity(bool mapOpened)
    {
        var brain = Brain;
        if (brain != null)
        {
            brain.enabled = !mapOpened;
        }
    }

    private void Awake()
    {
        eye = this;
    }

    private void OnDestroy()
    {
        if (eye == this)
        {
            eye = null;
        }
    }
}
