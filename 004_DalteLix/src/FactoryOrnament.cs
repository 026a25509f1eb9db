using fwp.industries;

/// <summary>
/// Ornaments, by variant path (sub-NN).
/// </summary>
public class FactoryOrnament : FactoryBase<OisterOrnament>
{
    protected override string getFolder()
    {
        return "ornaments";
    }

    public static FactoryOrnament get()
    {
        return FactoriesMgr.getFactory<FactoryOrnament>();
    }
}
