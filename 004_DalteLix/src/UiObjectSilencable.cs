/*
 * UI object that subscribes to TinyFacebook as iUiSilencable at setup when isSilencable is true,
 * and unsubscribes on destroy. onSilenced stores the lock, and isMasked reports it. Subclasses
 * override isSilencable to opt out.
 */
using System.Collections.Generic;
using UnityEngine;


/**
 * ui register for silence
 */


public class UiObjectSilencable : TinyObjectUi, iUiSilencable {
    protected bool silenced;
    protected override void setupInternal () {
        base.setupInternal();
        if ( isSilencable() ) { TinyFacebook.sub<iUiSilencable>(this); }
    }
    protected override void onDestroy() {
        base.onDestroy();
        TinyFacebook.unsub(this);
    }
    public virtual bool isSilencable () { return true; }
    public void onSilenced(bool locked) { silenced = locked; }
    public override bool isMasked () { return silenced; }
}

public interface iUiSilencable : iTiniesFacebook {
    public static List<iUiSilencable> list = new List<iUiSilencable>();

    /** spot if interface has silenceable concept */
    bool isSilencable();
    bool isMasked();

    void onSilenced(bool locked);
}
