/*
 * Base for panels that animate open and closed through the Animator bool "open" on the same
 * GameObject, and destroy themselves after closing. open shows the panel, then waits until the
 * animator enters and leaves the "open" or "close" state before openAfter. close does the same
 * wait before closeAfter destroys the object. Subclasses hook the before and after steps.
 */
using System.Collections;
using UnityEngine;

public abstract class UiOpenCloseObject : TinyObjectUiCanvas {
    private const string animator_bool_open = "open";
    private const string animator_state_open = "open";
    private const string animator_state_close = "close";
    private const string animator_state_opened = "idle";

    private Animator anim;

    private Coroutine co_opening , co_closing;

    protected override void uiCreate () {
        base.uiCreate();
        anim = GetComponent<Animator>();
    }

    public void open () {
        // A close still running would destroy the reopened panel when its animation settles.
        if ( co_closing != null ) { StopCoroutine(co_closing); co_closing = null; }
        openBefore();
        co_opening = StartCoroutine( openProcess() );
    }
    protected virtual void openBefore () {
        show();
    }
    /// <summary>
    /// The first loop covers the frames before the transition starts, and the second waits for it
    /// to settle. If layer 0 never plays either state, the coroutine keeps waiting.
    /// </summary>
    private IEnumerator openProcess () {
        anim.SetBool(animator_bool_open, true);

        // wait animation wake [open,close]
        while ( !isAnimating() ) { yield return null; }

        // wait animation rest [open,close]
        while ( isAnimating() ) { yield return null; }

        openAfter();
    }
    /// <summary>
    /// Reads only animator layer 0.
    /// </summary>
    private bool isAnimating () {
        AnimatorStateInfo state = anim.GetCurrentAnimatorStateInfo(0);
        if ( state.IsName(animator_state_open) ) { return true; }
        if ( state.IsName(animator_state_close) ) { return true; }
        return false;
    }
    /// <summary>
    /// Overrides that skip base leave co_opening set.
    /// </summary>
    protected virtual void openAfter () {
        if ( co_opening != null ) { StopCoroutine(co_opening); }
        co_opening = null;
    }

    public void close () {
        closeBefore();
        co_closing = StartCoroutine( closeProcess() );
    }

    protected virtual void closeBefore () {

    }

    private IEnumerator closeProcess () {
        anim.SetBool(animator_bool_open, false);

        // wait animation wake [open,close]
        while ( !isAnimating() ) { yield return null; }

        // wait animation rest [open,close]
        while ( isAnimating() ) { yield return null; }

        closeAfter();
    }
    /// <summary>
    /// Overrides must call base for the panel to be destroyed.
    /// </summary>
    protected virtual void closeAfter () {
        if ( co_closing != null ) { StopCoroutine(co_closing); }
        co_closing = null;

        GameObject.Destroy(gameObject);
    }
}
