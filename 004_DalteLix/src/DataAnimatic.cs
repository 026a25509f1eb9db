using DalteLix.Phyla;
using UnityEngine;

/// <summary>
/// A cinematic video of the game. Once played, its uid is posted in the cinematics post office of
/// the save.
/// </summary>
[CreateAssetMenu(menuName = "Merlies/Animatics/animatic", order = 1)]
public class DataAnimatic : DataVideo
{
    public string AnimaticUid => VideoUid;

    public bool IsPlayed
    {
        get
        {
            if (!SaveMgr.HasSave) return false;
            return SaveViewEvents.PostCine.hasPostcard(AnimaticUid);
        }
    }
}
