/// <summary>
/// Village features the player unlocks.
/// </summary>
public enum GameplayFeatureVillage
{
    UNDEFINED = -1,
    none,
    villageCare,
    villageConstruction,
    villageMood,
    villageFlowers,
    villageSculptures,
    villageColoring,
}
