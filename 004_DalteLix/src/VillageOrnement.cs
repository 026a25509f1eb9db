/// <summary>
/// Flags of the ornament variants of a mood zone: variant i is bit i+1, none is 0.
/// </summary>
[System.Flags]
public enum VillageOrnement
{
    none = 0,
    variant_00 = 1 << 1,
    variant_01 = 1 << 2,
    variant_02 = 1 << 3,
}
