/// <summary>
/// Miome object that belongs to the village.
/// </summary>
public class TiniesVillageObject : TiniesMiomeObject
{
}
