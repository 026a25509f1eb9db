using System;
using System.Collections.Generic;
using DalteLix.Singleton;

/// <summary>
/// The tinies the player plays with; one team for the running game (Singleton&lt;TinyTeam&gt;).
/// </summary>
public class TinyTeam : List<BrainCritterTiny>
{
    /// <summary>
    /// A game starts with an empty team: the members of the last one are dropped.
    /// </summary>
    public static void Init()
    {
        Singleton<TinyTeam>.instance.Clear();
    }

    public event Action<BrainCritterTiny> teamMemberRemoved;

    /// <summary>
    /// The tiny joins the team, once.
    /// </summary>
    public void AddMember(BrainCritterTiny member)
    {
        if (!Contains(member)) Add(member);
    }

    /// <summary>
    /// The member leaves the team; those following the team are told.
    /// </summary>
    public void RemoveMember(BrainCritterTiny member)
    {
        if (Remove(member)) teamMemberRemoved?.Invoke(member);
    }

    /// <summary>
    /// A member without the capacity to die counts as alive.
    /// </summary>
    public bool AreAllMembersDead() => TrueForAll(member => member.GetConcreteCapacityOfType<KappaToDie>()?.IsDead() ?? false);

    public BrainCritterTiny GetFirstSelectableMember() => Find(member => member.IsSelectable());
}
