using UnityEngine;

/// <summary>
/// A body of water.
/// </summary>
public class ZopoPluid : MonoBehaviour
{
    /// <summary>
    /// The surface of the water: its collider bounds the water.
    /// </summary>
    [System.Serializable]
    public class Surface
    {
        public PolygonCollider2D polygonCollider2D;
    }

    public Surface surface = new Surface();
}
