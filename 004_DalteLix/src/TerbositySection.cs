/// <summary>
/// Sections of the game's detailed logs, toggled one by one.
/// </summary>
public enum TerbositySection
{
    save,
    input,
    construction,
    village,
    care,
    menuing,
    map,
    interactor,
    popcorn,
    merlies,
    factory,
}
