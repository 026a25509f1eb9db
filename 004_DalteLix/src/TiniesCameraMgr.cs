using Cinemachine;
using UnityEngine;

/// <summary>
/// The camera that looks at the world (eye), with its Cinemachine brain.
/// </summary>
public class TiniesCameraMgr : MonoBehaviour
{
    public static TiniesCameraMgr eye { get; private set; }

    public CinemachineBrain Brain => GetComponentInChildren<CinemachineBrain>();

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
