using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UI.Runtime;
using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Overlay that plays the queued animatics one after another, each from
/// StreamingAssets/videos/(animatic uid).mp4. South or start skips the one playing. Once the
/// queue is empty, onQueueEmptied is raised and the overlay closes.
/// </summary>
public class OverlayVideo : TiniesOverlay
{
    public const string video_folder = "videos";
    public const string video_extension = ".mp4";

    [SerializeField]
    private VideoPlayer player;

    private readonly Queue<DataAnimatic> queue = new Queue<DataAnimatic>();
    private bool skipped;

    public event Action onQueueEmptied;

    public void queueVideo(DataAnimatic video)
    {
        if (video == null)
        {
            Debug.LogWarning("video overlay : no animatic to queue", this);
            return;
        }
        queue.Enqueue(video);
    }

    public static string getVideoPath(DataAnimatic video)
    {
        return Path.Combine(Application.streamingAssetsPath, video_folder, video.AnimaticUid + video_extension);
    }

    protected override void reactAfterOpening()
    {
        base.reactAfterOpening();
        StartCoroutine(execQueue());
    }

    private IEnumerator execQueue()
    {
        if (player == null)
        {
            player = GetComponentInChildren<VideoPlayer>(true);
        }
        while (queue.Count > 0)
        {
            var video = queue.Dequeue();
            if (player == null)
            {
                Debug.LogWarning("video overlay : no player for " + video.AnimaticUid, this);
                continue;
            }
            yield return execVideo(video);
            SaveViewEvents.PostCine?.sendPostcard(video.AnimaticUid, true);
            TiniesAchievements.Instance?.on_animatic(video);
        }
        onQueueEmptied?.Invoke();
        close();
    }

    private IEnumerator execVideo(DataAnimatic video)
    {
        skipped = false;
        player.source = VideoSource.Url;
        player.url = getVideoPath(video);
        log("playing " + player.url);
        player.Play();
        yield return new WaitUntil(() => skipped || player.isPrepared);
        yield return new WaitUntil(() => skipped || !player.isPlaying);
        player.Stop();
        if (skipped)
        {
            log("skipped " + video.AnimaticUid);
        }
    }

    protected override bool OnButtonReleased(InputButtons type)
    {
        if (type == InputButtons.PAD_SOUTH || type == InputButtons.START)
        {
            skipped = true;
            return true;
        }
        return base.OnButtonReleased(type);
    }
}
