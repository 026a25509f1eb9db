using System.Collections;
using UnityEngine;

/// <summary>
/// Game component with a setup chain: build on Awake, then on Start setupInternalEarly and
/// setupInternal, then the delayed setup: execDelayedSetup waits, then setupDelayed runs with
/// IsReadyDelayed true, and setupLate right after it.
/// </summary>
public abstract class TiniesObject : TiniesAtom
{
    bool _readyDelayed;

    /// <summary>
    /// True once the delayed setup has run.
    /// </summary>
    public bool IsReadyDelayed => _readyDelayed;

    void Start()
    {
        setupInternalEarly();
        setupInternal();
        StartCoroutine(execSetup());
    }

    IEnumerator execSetup()
    {
        yield return execDelayedSetup();
        _readyDelayed = true;
        setupDelayed();
        setupLate();
    }

    protected virtual void setupInternalEarly()
    {
    }

    protected virtual void setupInternal()
    {
    }

    /// <summary>
    /// What the delayed setup waits for; by default the end of the first frame of every setup.
    /// </summary>
    protected virtual IEnumerator execDelayedSetup()
    {
        yield return null;
    }

    protected virtual void setupDelayed()
    {
    }

    protected virtual void setupLate()
    {
    }

    void OnEnable()
    {
        onEnabled();
    }

    void OnDisable()
    {
        onDisabled();
    }

    protected virtual void onEnabled()
    {
    }

    protected virtual void onDisabled()
    {
    }

    public override string stringify()
    {
        return base.stringify() + stringifyFormatStatus(IsReadyDelayed, "ready.delayed");
    }
}
