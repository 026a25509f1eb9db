/*
 * Plays the non-null videos of a splash slide one after another in a video overlay. It ends once
 * that overlay is gone and then reveals the screen. canSkip always returns false, so this slide
 * cannot be skipped.
 */
using System.Collections;
using DalteLix.Fader;
using DalteLix.Singleton;
using UnityEngine;

public class SplashVideo : SplashSlide
{
    public DataVideo[] videos;
    public override bool canSkip()
    {
        return false;
    }
    protected override IEnumerator execSlideSpecifics()
    {

        Terbosity.flow("splashs", "videos?");
        OverlayVideo ov = null;
        TiniesOverlay.openOverlay<OverlayVideo>(TiniesOverlays.video, (ovl) =>
        {
            ov = ovl;
            foreach(var video in videos) {
                if(video == null) {
                    continue;
                }
                ov.queueVideo(video);
            }
            Terbosity.flow("splashs", "videos!");
        });
        yield return new WaitUntil(() => ov != null);
        // The wait covers the overlay being created, then its player being prepared, then the
        // overlay being destroyed. Unity's null check reports a destroyed overlay as null, which
        // ends the third wait.
        yield return new WaitUntil(() => ov.VideoPlayer.IsPrep);
        Terbosity.flow("splashs", "videos..");
        yield return new WaitUntil(() => ov == null);
        Terbosity.flow("splashs", "videos.done");
        DalteLix.Singleton.SingletonMono<DalteLix.Fader.Fader>.instance.RevealScreen(true);
    }
}
