namespace fwp.verbosity
{
    /// <summary>
    /// Log sections of the engine side, toggled through Verbosity.
    /// </summary>
    public enum VerbosityUnity
    {
    }
}
