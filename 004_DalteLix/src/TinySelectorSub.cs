using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One queue of the TinySelector (absorbs or controllables). The last queued item is the current
/// one. Pad input goes from the last item down; it stops at the first item that uses it or
/// absorbs. Destroyed objects drop out of the queue.
/// </summary>
public class TinySelectorSub<T> where T : class, ISelectable
{
    public readonly List<T> queue = new List<T>();

    public bool HasSomething
    {
        get
        {
            prune();
            return queue.Count > 0;
        }
    }

    void prune()
    {
        queue.RemoveAll(isGone);
    }

    static bool isGone(T item)
    {
        return item == null || (item is UnityEngine.Object o && o == null);
    }

    /// <summary>
    /// The item goes on top; it is told it is selected when it was not queued yet.
    /// </summary>
    public void queueSelection(T item)
    {
        bool present = queue.Remove(item);
        queue.Add(item);
        if (!present)
            item.onSelected();
    }

    public void unqueueSelection(T item)
    {
        if (queue.Remove(item))
            item.onUnselected();
    }

    public void deselectAll()
    {
        var items = queue.ToArray();
        queue.Clear();
        foreach (var item in items)
        {
            if (!isGone(item))
                item.onUnselected();
        }
    }

    public bool Has(T item)
    {
        return queue.Contains(item);
    }

    public bool has<U>() where U : ISelectable
    {
        prune();
        return queue.Exists(item => item is U);
    }

    /// <summary> the first queued item that is a U, null when none </summary>
    public U extractFromQueue<U>() where U : class, ISelectable
    {
        prune();
        foreach (var item in queue)
        {
            if (item is U found)
                return found;
        }
        return null;
    }

    public T getLast()
    {
        prune();
        return queue.Count > 0 ? queue[queue.Count - 1] : null;
    }

    public bool onJoystick(InputJoystickSide side, Vector2 value)
    {
        return dispatch(item => item.onJoystick(side, value));
    }

    public bool onTrigger(InputTriggers side, float value)
    {
        return dispatch(item => item.onTrigger(side, value));
    }

    public bool onButton(InputButtons type, bool status)
    {
        return dispatch(item => item.onButton(type, status));
    }

    public bool onDPad(InputDPad type, bool status)
    {
        return dispatch(item => item.onDPad(type, status));
    }

    /// <summary>
    /// True when an item used the input or absorbed it.
    /// </summary>
    bool dispatch(Func<ISelectableInput, bool> send)
    {
        prune();
        for (int i = queue.Count - 1; i >= 0; i--)
        {
            if (i >= queue.Count)
                continue; // an item left the queue while reacting
            T item = queue[i];
            if (!item.IsSelectable())
                continue;
            bool used = item is ISelectableInput input && send(input);
            if (used || item.isAbsorb())
                return true;
        }
        return false;
    }

    public string stringify()
    {
        prune();
        string txt = typeof(T).Name + " x" + queue.Count;
        for (int i = queue.Count - 1; i >= 0; i--)
        {
            txt += "\n  " + queue[i];
        }
        return txt;
    }
}
