using System;

public static class GameplayFeatureExtensions
{
    /// <summary>
    /// The power named by uid (its enum name, case ignored); none when no power has that name.
    /// </summary>
    public static GameplayFeaturePower CastToPower(string uid)
    {
        if (Enum.TryParse(uid, true, out GameplayFeaturePower power))
        {
            return power;
        }
        return GameplayFeaturePower.none;
    }

    public static bool IsUnlocked(this GameplayFeaturePower power) => SaveViewEvents.isPowerUnlocked(power);
}
