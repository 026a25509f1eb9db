/// <summary>
/// Component told by its SaveChecker, once built, whether the save wants it disabled or destroyed.
/// </summary>
public interface iSaveCheckerReactor
{
    void checkDisable();
    void checkDestroy();
}
