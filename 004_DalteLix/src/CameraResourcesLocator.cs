using DalteLix.Singleton;
using UnityEngine;

/// <summary>
/// Where the cameras of the game are found.
/// </summary>
public class CameraResourcesLocator : SingletonMono<CameraResourcesLocator>
{
    public Camera mainCamera;
}
