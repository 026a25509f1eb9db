using UnityEngine;

/// <summary>
/// A start of game: where the team spawns. Applying it writes that spawn into the active save.
/// </summary>
[CreateAssetMenu(menuName = "Merlies/Spawn preset", order = 1)]
public class SpawnPreset : ScriptableObject
{
    public NavSpawnData spawn = new NavSpawnData();

    public void apply()
    {
        GlobalSpawn gs = GlobalSpawn.Instance;
        if (gs == null)
        {
            Debug.LogWarning("spawn preset " + name + " : no active save to apply to", this);
            return;
        }
        gs.data.spawnData = new NavSpawnData { miome = spawn.miome, arrival = spawn.arrival };
        SaveMgr.SaveActive.setDirty("preset:" + name);
    }
}
