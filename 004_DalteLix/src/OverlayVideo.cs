/*
 * Videos are queued at any time. Opening starts a coroutine that dequeues them one by one and
 * waits on the player's coroutine for each. After an animatic ends, it sends its postcard and
 * achievement. If the player is not assigned, it is looked up among the children. When the queue
 * drains, the event fires and the overlay closes. Skip input is passed to the player, whose
 * coroutine decides when the video ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UI.Runtime;
using UnityEngine;

/// <summary>
/// Overlay that plays the queued videos one after another, each from
/// StreamingAssets/videos/(video uid).mp4. South or start skips the one playing. Once the queue
/// is empty, onQueueEmptied is raised and the overlay closes.
/// </summary>
public class OverlayVideo : TiniesOverlay
{
    public const string video_folder = "videos";
    public const string video_extension = ".mp4";

    [SerializeField]
    private MultiplatformVideoPlayer player;

    private readonly Queue<DataVideo> queue = new Queue<DataVideo>();

    public event Action onQueueEmptied;

    public MultiplatformVideoPlayer VideoPlayer => player;

    public void queueVideo(DataVideo video)
    {
        if (video == null)
        {
            Debug.LogWarning("video overlay : no video to queue", this);
            return;
        }
        queue.Enqueue(video);
    }

    /// <summary>
    /// The file of the video, under StreamingAssets.
    /// </summary>
    public static string getVideoPath(DataVideo video)
    {
        // A uid x gives videos/x.mp4, joined with the platform's path separator.
        return Path.Combine(video_folder, video.VideoUid + video_extension);
    }

    protected override void reactAfterOpening()
    {
        base.reactAfterOpening();
        // The loop checks the count on each pass, so videos queued while one plays are still shown
        // before closing.
        StartCoroutine(execQueue());
    }

    private IEnumerator execQueue()
    {
        if (player == null)
        {
            // Also finds a player on an inactive child.
            player = GetComponentInChildren<MultiplatformVideoPlayer>(true);
        }
        while (queue.Count > 0)
        {
            var video = queue.Dequeue();
            if (player == null)
            {
                Debug.LogWarning("video overlay : no player for " + video.VideoUid, this);
                // Without a player, each video is dropped with a warning, and the loop still
                // drains, notifies and closes.
                continue;
            }
            log("playing " + getVideoPath(video));
            yield return player.execPlayer(new MultiplatformVideoPlayer.VideoData { path = getVideoPath(video) });
            // Only animatics report a postcard and achievement, and only after their playback
            // coroutine returns.
            if (video is DataAnimatic animatic)
            {
                SaveViewEvents.PostCine?.sendPostcard(animatic.AnimaticUid, true);
                TiniesAchievements.Instance?.on_animatic(animatic);
            }
        }
        onQueueEmptied?.Invoke();
        close();
    }

    protected override bool OnButtonReleased(InputButtons type)
    {
        if (type == InputButtons.PAD_SOUTH || type == InputButtons.START)
        {
            log("skipped");
            player?.doVideoSkip();
            // Returning true consumes the release so the base overlay does not also react to it.
            return true;
        }
        return base.OnButtonReleased(type);
    }
}
