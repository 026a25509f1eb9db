using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a video with the player of the platform at hand, through the same calls on each.
/// </summary>
public abstract class MultiplatformVideoPlayer : MonoBehaviour
{
    /// <summary>
    /// A video to play: its file, under StreamingAssets.
    /// </summary>
    [Serializable]
    public class VideoData
    {
        public string path;
    }

    /// <summary>
    /// The video is prepared: it plays or is about to.
    /// </summary>
    public abstract bool IsPrep { get; }

    /// <summary>
    /// Plays the video until its end, a skip or a stop.
    /// </summary>
    public abstract IEnumerator execPlayer(VideoData video);

    public abstract bool isVideoPlaying();

    public abstract void doVideoSkip();

    public abstract void queryStop();
}
