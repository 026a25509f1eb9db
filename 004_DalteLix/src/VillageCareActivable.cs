/// <summary>
/// A care of the village that is only shown while available, with no trigger of its own (villagers
/// and scenes that tell the progress of the village).
/// </summary>
public abstract class VillageCareActivable : VillageCareObject
{
}
