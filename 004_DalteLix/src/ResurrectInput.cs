/// <summary>
/// The revival of the tinies: it comes with the first recipe the player cooks.
/// </summary>
public static class ResurrectInput
{
    public static bool ResurrectionUnlocked => Encyclopedia.Instance != null && Encyclopedia.Instance.Count(MetaType.recipe) > 0;
}
