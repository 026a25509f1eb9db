using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// tiny corner-stack of recent unlocks. silent on prod. lifecycle-gated.
/// </summary>
public class AchievementDebug : MonoBehaviour
{
    // one queued unlock, drawn as a fading line in the corner
    private struct Entry
    {
        public string label;
        public float time;
    }

    // seconds a label stays visible
    [SerializeField]
    [Tooltip("seconds a label stays visible")]
    private float duration = 4f;

    private const int margin = 10;
    private const int label_width = 300;
    private const int label_height = 24;
    private const int spacing = 2;
    // live unlock lines, oldest first
    private readonly List<Entry> stack = new List<Entry>();
    // cached text style, built once on first draw
    private GUIStyle style;
    // this line draws solely in debug build
    private bool IsThisThingOn
    {
        get
        {
            if (!TiniesStatics.IsDebug)
            {
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Subscription and unsubscription test the same flag, so they stay paired.
    /// </summary>
    private void OnEnable()
    {
        if (!IsThisThingOn)
        {
            return;
        }
        TiniesAchievements.onUnlock += push;
    }

    private void OnDisable()
    {
        if (!IsThisThingOn)
        {
            return;
        }
        TiniesAchievements.onUnlock -= push;
    }

    private void Start()
    {
        // Outside debug builds the component disables itself, so OnGUI never draws.
        enabled = IsThisThingOn;
    }

    private void push(DataAchievement dat)
    {
        stack.Add(new Entry
        {
            label = "[achievement] " + dat,
            time = Time.unscaledTime
        });
    }

    private void OnGUI()
    {
        // Expired lines are dropped before drawing. OnGUI can run several times a frame, and
        // removal is harmless to repeat.
        stack.RemoveAll((Entry e) => Time.unscaledTime - e.time > duration);
        if (stack.Count <= 0)
        {
            return;
        }
        if (style == null)
        {
            style = new GUIStyle(GUI.skin.box)
            {
                alignment = TextAnchor.MiddleRight,
                fontSize = 14
            };
        }

        // At 1920x1080 the newest label sits at x=1610, y=1046. Each older one is 26 pixels
        // higher.
        float y = Screen.height - margin - label_height;
        float x = Screen.width - margin - label_width;
        // Newest first, so it takes the bottom slot.
        for (int i = stack.Count - 1; i >= 0; i--)
        {
            GUI.Label(new Rect(x, y, label_width, label_height), stack[i].label, style);
            y -= label_height + spacing;
        }
    }
}
