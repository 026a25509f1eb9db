/*
 * Runs the splash slides in array order as an overlay. Opening reveals the screen and launches the
 * first slide. Each slide reports its launch and end back here. An ended slide starts the next
 * one, and the last one closes the overlay, which covers the screen again.
 */
using System.Linq;
using DalteLix.Fader;
using DalteLix.Singleton;
using UnityEngine;
using UnityEngine.EventSystems;

public class Splashscreens : TiniesOverlay
{
    [SerializeField]
    private DataActionVerb input_skip;
    [SerializeField]
    private SplashSlide[] slides;
    [ReadOnlyAttribute, SerializeField]
    private SplashSlide slideActive;
    public override bool isVerbose
    {
        get
        {
            return base.isVerbose || Terbosity.IsToggled(TerbositySection.menuing);
        }
    }
    public static bool SkipSplash => false;
    protected override bool OnButtonReleased(InputButtons type) {
        // A skip press is consumed even when the active slide refuses it. Other buttons, and
        // presses made with no active slide, go to the base handler.
        if(slideActive != null && input_skip != null && input_skip.Input.isInput(type)) {
            log("pressed.SKIP @"+slideActive.name, slideActive);
            slideActive.doSkip();
            return true;
        }
        return base.OnButtonReleased(type);
    }

    /// <summary>
    /// Input is refused between slides and after a slide's coroutine has stopped.
    /// </summary>
    protected override bool isInteractable()
    {
        if(slideActive == null) {
            return false;
        }
        if(!slideActive.isRunning) {
            return false;
        }
        return base.isInteractable();
    }

    protected override void reactAfterOpening() {
        base.reactAfterOpening();
        DalteLix.Singleton.SingletonMono<DalteLix.Fader.Fader>.instance.RevealScreen(true);
        CircleFadeTransition.instance.forceVisible();
        log("Sscreen: launch first slide");
        // First throws on an empty slides array, so at least one slide is required.
        slides.First().launch(this);
    }
    protected override void reactBeforeClosing() {
        base.reactBeforeClosing();
        DalteLix.Singleton.SingletonMono<DalteLix.Fader.Fader>.instance.CoverScreen(true);
    }
    
    public void slideLaunched(SplashSlide slide)
    {
        this.slideActive = slide;
        log("slide."+this.slideActive.name+".launched", this.slideActive);
    }
    public void slideEnded(SplashSlide slide)
    {
        this.slideActive = null;
        log("slide.ended: "+slide, slide);
        // FindIndex gives -1 for a slide that is not listed; the increment then makes it 0 and the
        // first slide launches again. For an array of three slides, the end of index 2 gives 3,
        // which is not below Length, so the overlay closes.
        int index = System.Array.FindIndex(slides, x => x == slide);
        index++;
        if(index < this.slides.Length) {
            this.slides[index].launch(this);
        }
        else {
            logw("last slide ended");
            onDone();
        }
    }
    private void onDone()
    {
        this.close();
    }
}
