/*
 * Makes village buildings from Resources templates under "buildings", reusing recycled ones,
 * through one shared factory that get() returns.
 */
using fwp.industries;

/// <summary>
/// Village buildings, by sub.
/// </summary>
public class FactoryBuilding : FactoryBase<OisterBuilding>
{
    protected override string getFolder()
    {
        return "buildings";
    }

    public static FactoryBuilding get()
    {
        // The factory is made on first request and then reused, so all callers share its live and
        // recycled buildings.
        return FactoriesMgr.getFactory<FactoryBuilding>();
    }
}
