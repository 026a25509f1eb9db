using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Capacity of a critter: the circus (group of critters) it leads, the members that follow it.
/// </summary>
public class KappaCircusProxy : MonoBehaviour
{
    [SerializeField]
    List<CircusMember> members = new List<CircusMember>();

    public List<CircusMember> GetMembers() => members;

    public void Add(BrainBase member)
    {
        if (!Contains(member)) members.Add(new CircusMember { brain = member });
    }

    public bool Contains(BrainBase member) => members.Exists(m => m.brain == member);

    public int Count() => members.Count;
}
