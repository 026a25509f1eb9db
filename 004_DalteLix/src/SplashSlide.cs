/*
 * Defines the base of a splash sequence slide. launch runs the subclass's execSlideSpecifics as a
 * coroutine, shows the canvas group and reports to the owning Splashscreens. The slide ends when
 * its specifics finish or a skip is accepted. Ending stops the coroutine, tells the owner so the
 * next slide can start, and hides the slide.
 */
using System.Collections;
using UnityEngine;

public abstract class SplashSlide : TiniesAtom
{
    public CanvasGroup group;
    [UnityEngine.SerializeField]
    private float timeBeforeSkip;
    [ReadOnlyAttribute, SerializeField]
    private Splashscreens splashs;
    public bool notConsole;
    private Coroutine coExec;
    /// <summary>
    /// True only while the slide's coroutine is in flight; Splashscreens refuses input when it is
    /// false.
    /// </summary>
    public bool isRunning => coExec != null;
    protected abstract IEnumerator execSlideSpecifics();
    protected override bool isVerbose()
    {
        return base.isVerbose() || Terbosity.IsToggled(TerbositySection.menuing);
    }
    public bool IsAvailable()
    {
        // A slide marked notConsole is unavailable on consoles. launch ends such a slide at once,
        // so the owner moves to the next one.
        if(TiniesStatics.IsConsole && notConsole) {
            return false;
        }
        return true;
    }
    protected override void build()
    {
        base.build();
        setVisible(false);
    }
    private void setVisible(bool visible)
    {
        if (group != null) {
            group.alpha = visible ? 1f : 0f;
        }
    }

    public void launch(Splashscreens owner)
    {
        this.splashs = owner;
        // The coroutine starts only for an available slide; an unavailable one is ended at once,
        // before any of its specifics run.
        this.coExec = IsAvailable() ? StartCoroutine(execSlide()) : null;
        owner.slideLaunched(this);
        if (IsAvailable())
        {
            setVisible(true);
            // A positive timeBeforeSkip counts down before skipping is allowed; at zero or below,
            // skipping is allowed immediately.
            if (this.timeBeforeSkip > 0f)
            {
                StartCoroutine(waitBeforeSkip());
                return;
            }
        }
        else {
            Debug.LogWarning("slide DISABLED");
            onEnded();
        }
    }
    public virtual bool canSkip()
    {
        return this.timeBeforeSkip <= 0f;
    }
    public bool doSkip()
    {
        if (!this.canSkip())
        {
            return false;
        }
        onEnded();
        return true;
    }
    private IEnumerator execSlide()
    {
        yield return execSlideSpecifics();
        onEnded();
    }
    private void onEnded()
    {
        if(coExec != null) {
            StopCoroutine(coExec);
            coExec = null;
        }
        // The owner is cleared after being told, so it hears about the end once. A later onEnded
        // finds it null and logs an error.
        if(splashs == null) {
            Debug.LogError("?" + name+" should have a on end()", this);
        }
        else {
            splashs.slideEnded(this);
            splashs = null;
        }
        setVisible(false);
    }
    private IEnumerator waitBeforeSkip()
    {
        // The serialized field itself counts down, so a second launch of the same slide starts
        // with no skip delay.
        while (timeBeforeSkip > 0f) {
            yield return null;
            timeBeforeSkip -= UnityEngine.Time.deltaTime;
        }
    }
}
