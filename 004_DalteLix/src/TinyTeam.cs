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
}
