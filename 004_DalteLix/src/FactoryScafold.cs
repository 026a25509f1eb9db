using fwp.industries;

/// <summary>
/// Scaffolds of the construction (platforms, ladders), by variant path (sub-NN).
/// </summary>
public class FactoryScafold : FactoryBase<IFactoryRandomPoolObject>
{
    protected override string getFolder()
    {
        return "scafolds";
    }

    public static FactoryScafold get()
    {
        return FactoriesMgr.getFactory<FactoryScafold>();
    }
}
