using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Capacity of a critter: the circus (group of critters) it leads or belongs to.
/// </summary>
public class KappaCircusProxy : MonoBehaviour
{
    [SerializeField]
    List<CircusMember> members = new List<CircusMember>();

    public List<CircusMember> GetMembers() => members;

    public int Count() => members.Count;
}
