/// <summary>
/// Job powers of the tinies, as flags.
/// </summary>
[System.Flags]
public enum GameplayFeaturePower
{
    none = 0,
    powerMiner = 1 << 0,
    powerGrappler = 1 << 1,
    powerUmbrella = 1 << 2,
    powerDiver = 1 << 3,
}
