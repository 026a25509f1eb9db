using fwp.industries;

/// <summary>
/// Artefacts, by sub.
/// </summary>
public class FactoryArtefact : FactoryBase<iTiniesFactoryObject>
{
    protected override string getFolder()
    {
        return "artefacts";
    }
}
