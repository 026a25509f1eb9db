/// <summary>
/// Mood of the village: the ornaments its zones wear (see VillageOrnement).
/// </summary>
public static class VillageMoodRing
{
}
