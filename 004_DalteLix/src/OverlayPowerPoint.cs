/*
 * Runs a slide show whose slides are the direct children of the overlay's transform, each wrapped
 * in a TppAnimated that drives that child's clip controller. callReveal shows one slide and masks
 * every other visible slide over one second; callMask fades all of them out. Every fade is a
 * coroutine started on the overlay, and the most recently created overlay is exposed through
 * instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DalteLix.Animotion;
using DalteLix.Singleton;
using UnityEngine;

public class OverlayPowerPoint : TiniesOverlay
{
    public static OverlayPowerPoint instance;

    [SerializeField]
    private List<TppAnimated> slides;

    public override bool isAbsorb()
    {
        return false; 
    }

    protected override void screenCreated()
    {
        base.screenCreated();
        instance = this;
    }

    [ContextMenu("regen slides")]
    void cmGenerateSlides()
    {
        generateSlides(force:true);
    }

    /// <summary>
    /// Rebuilds the list only when it is empty or forced, so validation keeps an existing list
    /// while the context menu replaces it.
    /// </summary>
    void generateSlides(bool force = false)
    {
        if (slides == null)
            slides = new List<TppAnimated>();

        if (force == true)
            slides.Clear();

        if (slides.Count <= 0)
        {
            foreach (Transform child in transform)
            {
                slides.Add(new TppAnimated(this, child));
            }
        }
    }
    protected override void validate()
    {
        base.validate();
        generateSlides();
    }

    /// <summary>
    /// Checks only the visible flags; a slide counts as visible until its mask finishes.
    /// </summary>
    public bool isBusy()
    {
        foreach( var slide in slides )
        {
            if( slide.isVisible() == true )
                return true;
        }
        return false;
    }
    /// <summary>
    /// Returns the last matching slide. As a side effect, it starts a one-second mask on every
    /// other visible slide.
    /// </summary>
    TppAnimated getExclusive(PowerPointSlide slide)
    {
        TppAnimated result = null;
        for( int i = 0;i < slides.Count; i++ )
        {
            if (slides[i].isSlide(slide))
                result = slides[i];

            else if (slides[i].isVisible() == true)
                slides[i].callMask(1f);
            // fading to 0 (mask)
        }
        return result; 
    }

    TppAnimated getSlide(PowerPointSlide slide)
    {
        for (int i = 0; i < slides.Count; i++)
        {
            if (slides[i].isSlide(slide))
            {
                return slides[i];
            }
        }
        return null;
    }

    /// <summary>
    /// An unknown slide only logs a warning, yet the other visible slides have already been masked.
    /// </summary>
    public void callReveal(PowerPointSlide slide, float revealTime)
    {
        TppAnimated pivot = getExclusive(slide);

        if( pivot == null )
        {
            logw("no slide of type : " + slide.ToString());
            return;
        }

        log(" LAYER "+slide.ToString()+" REVEAL ⏱?"+ revealTime );
        pivot.callReveal(revealTime);
    }

    public void callMask(float maskingTime)
    {
        log(" MASK ALL ⏱?" + maskingTime);
        foreach ( var p in slides )
        {
            p.callMask(maskingTime);
        }
    }

    
}
[Serializable]
public class TppAnimated
{
    bool _visible;
    public Transform pivot;
    public OverlayPowerPoint pwp;
    public ClipAnimotionController controller; 
    public TppAnimated(OverlayPowerPoint pwp,Transform slidePivot)
    {
        this.pwp = pwp;
        this.pivot = slidePivot;
        this.controller = pivot.GetComponentInChildren<DalteLix.Animotion.ClipAnimotionController>();
    }

    /// <summary>
    /// Matches by name suffix: the enum value Intro selects a child named 02_Intro. A missing pivot
    /// never matches.
    /// </summary>
    public bool isSlide(PowerPointSlide slide)
    {
        if(pivot == null)
            return false;
        return pivot.name.EndsWith(slide.ToString());
    }
    


    /// <summary>
    /// At most one of these runs at a time, since each call stops the opposite fade before starting
    /// its own.
    /// </summary>
    Coroutine _fading_transparent;
    Coroutine _fading_opaque;

    public bool isBusy()
    {
        if (_fading_opaque != null)
            return true;
        if (_fading_transparent != null)
            return true;
        return isVisible();
    }
    public bool isVisible()
    {
        return _visible;
    }

    public bool isAnimating()
    {
        return controller.IsPlaying();
    }

    public void callMask(float maskTime)
    {
        if(_fading_opaque != null)
        {
            pwp.StopCoroutine(_fading_opaque);
            this._fading_opaque = null;
        }

        // Leaves alone a hidden slide or one already masking. Masking mid-reveal still works,
        // because reveal sets the visible flag when it starts.
        if (isVisible() && _fading_transparent == null)
            _fading_transparent = pwp.StartCoroutine(mask(maskTime));
    }

    IEnumerator mask(float maskTime)
    {
        this.controller.duration = maskTime;

        Debug.Log(this.pivot.name+ ":REWIND");
        controller.Rewind();

        while (this.controller.IsPlaying())
            yield return null;

        // The flag clears only after playback stops, so the slide counts as visible for the whole
        // fade.
        this._visible = false;
        this._fading_transparent = null;
    }

    public void callReveal(float revealTime)
    {
        // Interrupting a mask marks the slide hidden so that the reveal below is allowed to start.
        if (_fading_transparent != null)
        {
            pwp.StopCoroutine(_fading_transparent);
            this._fading_transparent = null;
            this._visible = false;
        }

        if (isVisible() == false && _fading_opaque == null)
            _fading_opaque = pwp.StartCoroutine(reveal(revealTime));
    }

    IEnumerator reveal(float revealTime = 1)
    {
        this.controller.duration = revealTime;
        this._visible = true;

        Debug.Log(this.pivot.name + ":REVEAL");
        this.controller.Play();

        while (this.controller.IsPlaying())
            yield return null;

        this._fading_opaque = null;
    }
}
