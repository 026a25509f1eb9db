using UnityEngine;

/// <summary>
/// A box set in the local space of its object, read in world space, that other objects test
/// against (cursor overlaps, rays). It can be switched off (not usable).
/// </summary>
public class BoundingBoxBounds : MonoBehaviour
{
    public Bounds bbLocal = new Bounds(Vector3.zero, Vector3.one);

    bool usable = true;

    /// <summary>
    /// The local box placed and scaled by the transform (rotation ignored).
    /// </summary>
    public Bounds bbWorld
    {
        get
        {
            var s = Vector3.Scale(bbLocal.size, transform.lossyScale);
            var size = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            return new Bounds(transform.TransformPoint(bbLocal.center), size);
        }
    }

    public void setUsable(bool flag)
    {
        usable = flag;
    }

    public bool isUsable() => usable;

    /// <summary>
    /// The point lies in the box, depth left aside.
    /// </summary>
    public bool contains(Vector2 position)
    {
        var b = bbWorld;
        return position.x >= b.min.x && position.x <= b.max.x
            && position.y >= b.min.y && position.y <= b.max.y;
    }

    /// <summary>
    /// The boxes overlap, depth left aside.
    /// </summary>
    public bool overlaps(BoundingBoxBounds other)
    {
        return overlaps(other.transform, other.bbWorld);
    }

    /// <summary>
    /// The box overlaps world bounds held by another object, depth left aside.
    /// </summary>
    public bool overlaps(Transform owner, Bounds world)
    {
        var b = bbWorld;
        return b.min.x <= world.max.x && b.max.x >= world.min.x
            && b.min.y <= world.max.y && b.max.y >= world.min.y;
    }

    /// <summary>
    /// The half-line from origin along direction crosses the box, depth left aside.
    /// </summary>
    public bool intersectRay(Vector2 origin, Vector2 direction)
    {
        var b = bbWorld;
        var start = new Vector3(origin.x, origin.y, b.center.z);
        return b.IntersectRay(new Ray(start, new Vector3(direction.x, direction.y, 0f)));
    }
}
