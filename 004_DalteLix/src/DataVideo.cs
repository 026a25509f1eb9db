using UnityEngine;

/// <summary>
/// A video of the game, played by the video overlay from StreamingAssets/videos/(uid).mp4.
/// </summary>
[CreateAssetMenu(menuName = "Merlies/Animatics/video", order = 1)]
public class DataVideo : TiniesScriptable
{
    [SerializeField]
    private string uid;

    public string VideoUid => uid;
}
