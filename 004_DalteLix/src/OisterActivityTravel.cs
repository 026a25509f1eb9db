using System.Collections;
using Cysharp.Threading.Tasks;
using DalteLix.Phyla;
using UnityEngine;

/// <summary>
/// Activity that takes the team away: its timeline plays, the save is told where the team
/// arrives (the destination miome, at its arrival state machine) and written, then the
/// destination's biome starts.
/// </summary>
public abstract class OisterActivityTravel : OisterActivityBuilding
{
    [Header("travel")]
    [SerializeField, MiomeStringPicker]
    private string destination;

    protected abstract IEnumerator ExecTimeline();

    protected abstract string GetArrivalFsmName();

    protected override IEnumerator ExecBuildingActivity()
    {
        yield return ExecTimeline();
        var conn = new InfoConnectorArrival(destination, GetArrivalFsmName());
        GlobalSpawn.Instance.data.spawnData = new NavSpawnData { miome = conn.destination, arrival = conn.arrival };
        yield return SaveMgr.saveTravel().ToCoroutine();
        BiomeStartup.callStartup(conn);
    }
}
