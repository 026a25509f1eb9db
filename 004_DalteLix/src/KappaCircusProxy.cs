using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Capacity of a critter that leads a group (its circus): the members that follow it.
/// </summary>
public class KappaCircusProxy : MonoBehaviour
{
    readonly List<BrainBase> members = new List<BrainBase>();

    public void Add(BrainBase member)
    {
        if (!members.Contains(member)) members.Add(member);
    }

    public bool Contains(BrainBase member) => members.Contains(member);

    public int Count() => members.Count;
}
