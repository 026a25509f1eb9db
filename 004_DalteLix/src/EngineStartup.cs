/// <summary>
/// The startup of the engine's systems, first step of a boot: the save file system and the
/// runtime save (the boot slot's file, else a new save in memory). Busy while it runs.
/// </summary>
public static class EngineStartup
{
    public static bool IsBusy { get; private set; }

    public static void startup()
    {
        IsBusy = true;
        try
        {
            SaveMgr.runtimeBoot();
        }
        finally
        {
            IsBusy = false;
        }
    }
}
