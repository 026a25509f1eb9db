using UnityEngine;

/// <summary>
/// Something that occupies a box of the village: bounds relative to its transform.
/// </summary>
public interface IBoundsOwner
{
    Bounds GetRelativeBounds();
    Transform GetTransform();
}
