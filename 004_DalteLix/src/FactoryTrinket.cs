using fwp.industries;

/// <summary>
/// Trinkets (ingredients), by sub.
/// </summary>
public class FactoryTrinket : FactoryBase<iTiniesFactoryObject>
{
    protected override string getFolder()
    {
        return "trinkets";
    }
}
