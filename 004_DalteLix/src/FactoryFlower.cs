using fwp.industries;

/// <summary>
/// Flowers of the village, by sub.
/// </summary>
public class FactoryFlower : FactoryBase<OisterFlower>
{
    protected override string getFolder()
    {
        return "flowers";
    }

    public static FactoryFlower get()
    {
        return FactoriesMgr.getFactory<FactoryFlower>();
    }
}
