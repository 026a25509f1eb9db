using UnityEngine;

public static class BoundsUtil
{
    /// <summary>
    /// Outlines the owner's bounds in the world.
    /// </summary>
    public static void DrawGizSelec(IBoundsOwner owner)
    {
        var t = owner.GetTransform();
        var b = owner.GetRelativeBounds();
        Gizmos.DrawWireCube(t.TransformPoint(b.center), Vector3.Scale(b.size, t.lossyScale));
    }
}
