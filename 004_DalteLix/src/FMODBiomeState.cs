/// <summary>
/// The music phases of a biome (the FMOD "biome_phase" labels).
/// </summary>
public enum FMODBiomeState
{
    intro,
    phase_1,
    phase_2,
}
