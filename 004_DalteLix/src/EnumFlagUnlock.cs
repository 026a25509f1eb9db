using System;

/// <summary>
/// Unlock state of every value of an enum, kept as bits: a [Flags] enum uses its own bits, any
/// other enum one bit per value (none for a negative one). onUnlocked fires when a value becomes
/// unlocked.
/// </summary>
[Serializable]
public class EnumFlagUnlock<T> where T : struct, Enum
{
    public ulong unlocked;

    [NonSerialized] public Action<T> onUnlocked;

    static readonly bool isFlags = typeof(T).IsDefined(typeof(FlagsAttribute), false);

    protected static ulong bit(T value)
    {
        long v = Convert.ToInt64(value);
        if (v < 0) return 0;
        return isFlags ? (ulong)v : 1UL << (int)v;
    }

    public bool isUnlock(T value)
    {
        ulong b = bit(value);
        return b != 0 && (unlocked & b) == b;
    }

    public bool isUnlockAll()
    {
        foreach (T v in Enum.GetValues(typeof(T))) {
            if (bit(v) != 0 && !isUnlock(v)) return false;
        }
        return true;
    }

    /// <summary>
    /// False when it was already unlocked.
    /// </summary>
    public bool unlock(T value)
    {
        if (isUnlock(value)) return false;
        unlocked |= bit(value);
        onUnlocked?.Invoke(value);
        return true;
    }

    public void unlockAll()
    {
        foreach (T v in Enum.GetValues(typeof(T))) {
            if (bit(v) != 0) unlock(v);
        }
    }

    /// <summary>
    /// Sets the state of one value without raising onUnlocked.
    /// </summary>
    public void setLock(T value, bool state)
    {
        if (state) unlocked |= bit(value);
        else unlocked &= ~bit(value);
    }

    /// <summary>
    /// Every unlocked value, as one combined value of a [Flags] enum.
    /// </summary>
    public T getUnlocked() => (T)Enum.ToObject(typeof(T), isFlags ? unlocked : 0UL);

    public virtual void reset()
    {
        unlocked = 0;
    }

    public virtual string stringify()
    {
        string s = typeof(T).Name + " :";
        foreach (T v in Enum.GetValues(typeof(T))) {
            if (bit(v) != 0 && isUnlock(v)) s += " " + v;
        }
        return s;
    }
}
