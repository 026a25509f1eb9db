using UnityEngine;

/// <summary>
/// Setup of the games launched from its scene: a spawn override replaces the new game spawn.
/// </summary>
public class TiniesGameSetup : GameSetup
{
    public SpawnPreset spawnOverride;
}
