using System;

/// <summary>
/// Unlock flags with a waiting list: primed values are unlocked together later.
/// </summary>
[Serializable]
public class EnumFlagPrime<T> : EnumFlagUnlock<T> where T : struct, Enum
{
    public ulong primed;

    public void prime(T value)
    {
        primed |= bit(value);
    }

    /// <summary>
    /// Something primed is not unlocked yet.
    /// </summary>
    public bool hasSomethingToDo() => (primed & ~unlocked) != 0;

    /// <summary>
    /// Unlocks every primed value; true when one was new.
    /// </summary>
    public bool unlockPrimed()
    {
        bool any = false;
        foreach (T v in Enum.GetValues(typeof(T))) {
            ulong b = bit(v);
            if (b != 0 && (primed & b) == b) any |= unlock(v);
        }
        primed = 0;
        return any;
    }

    public override void reset()
    {
        base.reset();
        primed = 0;
    }

    public override string stringify() => base.stringify() + (hasSomethingToDo() ? " +primed" : string.Empty);
}
