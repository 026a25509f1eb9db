/// <summary>
/// How much happiness a care brings to the village (see HappinessPowerTable for the values).
/// </summary>
public enum HappinessPower
{
    veryLow,
    low,
    medium,
    high,
    veryHigh,
}
