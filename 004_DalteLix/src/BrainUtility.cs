/// <summary>
/// Shortcuts on brains.
/// </summary>
public static class BrainUtility
{
    public static void SetPlayable(BrainBase brain, bool playable)
    {
        brain.SetPlayable(playable);
    }

    public static void Kill(BrainBase brain)
    {
        // Does nothing when the brain has no KappaToDie capacity, because the null-conditional
        // skips Die.
        brain.GetConcreteCapacityOfType<KappaToDie>()?.Die();
    }
}
