using System.Collections;
using Cinemachine;
using UnityEngine;

/// <summary>
/// Place of the world where a tiny saves the game.
/// </summary>
public class OisterCheckpoint : OisterTouchable
{
    public override void StartInteraction(BrainBase brain, string action)
    {
        base.StartInteraction(brain, action);
        SaveMgr.saveCheckpoint(this, action);
    }

    /// <summary>
    /// The save camera frames the place while the save is written, then lets go.
    /// </summary>
    public static IEnumerator execWaitSave(CinemachineVirtualCamera vcam)
    {
        vcam.gameObject.SetActive(true);
        yield return new WaitWhile(() => SaveMgr.IsSaving);
        vcam.gameObject.SetActive(false);
    }
}
