using personihop;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// game object class for village save
/// </summary>
public class OisterVillageGazibo : OisterTouchable
{
    public Cinemachine.CinemachineVirtualCamera save_vcam;

    public override void StartInteraction(BrainBase brain, string action)
    {
        // set good AND OPTIMAL nav data for village respawn
        if (GlobalSpawn.Instance != null)
        {
            // Respawn data is set before saveGazibo runs; skipped when no spawn instance exists.
            GlobalSpawn.Instance.data.spawnData = NavSpawnData.ToVillage;
        }
        SaveMgr.saveGazibo();

        // Waits on the save while showing the save camera.
        StartCoroutine(OisterCheckpoint.execWaitSave(save_vcam));
    }
}
