using UnityEngine;

/// <summary>
/// The debug name of an object: its type and the frame it got the stamp.
/// </summary>
public class DebugStamp
{
    readonly string text;

    public DebugStamp(object owner)
    {
        text = owner.GetType().Name + "#" + Time.frameCount;
    }

    public override string ToString() => text;
}
