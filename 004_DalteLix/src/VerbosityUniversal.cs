namespace fwp.verbosity
{
    /// <summary>
    /// Log sections shared by the libraries.
    /// </summary>
    public enum VerbosityUniversal
    {
        all,
        save,
        fmod,
    }
}
