using fwp.industries;

/// <summary>
/// Tinies (brains of the critters), by sub.
/// </summary>
public class FactoryTiny : FactoryBase<BrainCritterTiny>
{
    protected override string getFolder()
    {
        return "tinies";
    }

    public static FactoryTiny get()
    {
        return FactoriesMgr.getFactory<FactoryTiny>();
    }
}
