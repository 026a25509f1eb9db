/// <summary>
/// The tiny that gives a village quest: it shows in the village while its quest is available.
/// </summary>
public class OisterCareActivityGiver : OisterCareActivableTiny
{
    public void ShowTiny(bool show)
    {
        if (show)
            materialize();
        else
            dematerialize();
    }
}
