namespace fwp.industries
{
    /// <summary>
    /// An object a factory makes and keeps; the factory finds it by its candidate name (the uid it
    /// was asked for).
    /// </summary>
    public interface iFactoryObject
    {
        string GetCandidateName();
    }
}
