/// <summary>
/// Portal crossed the other way: coming into its area crosses it (true), going out crosses back.
/// </summary>
public class ZonePortalInvert : ZonePortal
{
    protected override bool CrossOnEnter => true;
}
