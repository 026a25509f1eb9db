using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A water zone: its polygon's top is the surface line, and it keeps the zone crossers in it
/// (checked each frame by their position).
/// </summary>
[RequireComponent(typeof(PolygonCollider2D))]
public class ZopoPluid : MonoBehaviour
{
    public List<iZoneCrosser> candidates = new List<iZoneCrosser>();

    /// <summary>
    /// The visual of its surface.
    /// </summary>
    public FluidSurfaceVisual surface;

    Bounds Zone => GetComponent<PolygonCollider2D>().bounds;

    public float surfaceY => Zone.max.y;
    public float surfaceXLeft => Zone.min.x;
    public float surfaceXRight => Zone.max.x;

    void Update()
    {
        var zone = GetComponent<PolygonCollider2D>();
        candidates.Clear();
        foreach (var mono in FindObjectsByType<MonoBehaviour>(FindObjectsSortMode.None))
        {
            if (mono is iZoneCrosser crosser && zone.OverlapPoint(mono.transform.position))
                candidates.Add(crosser);
        }
    }
}
