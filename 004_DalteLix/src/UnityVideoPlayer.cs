using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// The video player of the engine, reading the file by url.
/// </summary>
public class UnityVideoPlayer : MultiplatformVideoPlayer
{
    [SerializeField]
    private VideoPlayer player;

    private bool stopped;

    public override bool IsPrep => player.isPrepared;

    public override IEnumerator execPlayer(VideoData video)
    {
        stopped = false;
        // from the start of the new file
        player.Stop();
        player.source = VideoSource.Url;
        player.url = Path.Combine(Application.streamingAssetsPath, video.path);
        player.Play();
        yield return new WaitUntil(() => stopped || player.isPrepared);
        yield return new WaitUntil(() => stopped || !player.isPlaying);
    }

    public override bool isVideoPlaying()
    {
        return player.isPlaying;
    }

    public override void doVideoSkip()
    {
        queryStop();
    }

    public override void queryStop()
    {
        stopped = true;
        player.Stop();
    }
}
