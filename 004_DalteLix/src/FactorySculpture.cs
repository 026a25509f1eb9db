using fwp.industries;

/// <summary>
/// Sculptures of the village, by sub.
/// </summary>
public class FactorySculpture : FactoryBase<OisterSculpture>
{
    protected override string getFolder()
    {
        return "sculptures";
    }

    public static FactorySculpture get()
    {
        return FactoriesMgr.getFactory<FactorySculpture>();
    }
}
