using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The touches of the Switch's screen, told to the listeners on each change.
/// </summary>
public class SwitchTouchBridge : MonoBehaviour
{
    public static SwitchTouchBridge instance;

    public Action<SwitchTouchBridge> onTouch;

    private readonly List<Vector2> actives = new List<Vector2>();

    public int CountActives => actives.Count;

    /// <summary>
    /// The middle of the active touches.
    /// </summary>
    public Vector2 Avg
    {
        get
        {
            Vector2 sum = Vector2.zero;
            foreach (var t in actives) sum += t;
            return actives.Count > 0 ? sum / actives.Count : sum;
        }
    }

    private void Awake() => instance = this;
}
