/// <summary>
/// The buttons of the pad: the four face buttons by their place (south is the validation one),
/// the bumpers (BL, BR), start and select.
/// </summary>
public enum InputButtons
{
    PAD_SOUTH,
    PAD_EAST,
    PAD_WEST,
    PAD_NORTH,
    BL,
    BR,
    START,
    SELECT
}
