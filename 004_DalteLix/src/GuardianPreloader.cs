/*
 * Warms up the guardian factory by requesting every page of each bundle's base liflet, one page at
 * a time. Merlies and buildings run as two parallel coroutines once delayed setup is done. Each
 * presence that arrives is waited on until it is ready and then dematerialized.
 */
using JetBrains.Annotations;
using UnityEngine;
using System.Collections;

public class GuardianPreloader : TiniesObject
{

    public Bundle merlies;
    public Bundle buildings;
    
    protected override bool isVerbose()
    {
        return base.isVerbose()||Terbosity.IsToggled(TerbositySection.factory);
    }
    
    /// <summary>
    /// In game context, delayed setup does not finish until GameSetup.Existed, so preloading starts
    /// after the game setup.
    /// </summary>
    protected override IEnumerator execDelayedSetup()
    {
        yield return base.execDelayedSetup();
        if (TiniesBooter.isGameContext())
        {
            
            yield return new WaitUntil(()=>GameSetup.Existed);
        }
    }

    protected override void setupDelayed()
    {
        base.setupDelayed();
        StartCoroutine(execPreload(merlies));
        StartCoroutine(execPreload(buildings));
    }

    /// <summary>
    /// A bundle with no base liflet ends at once. Null pages are skipped. Only the second request
    /// callback is used: it stores the object and clears spinwin, which releases the wait for that
    /// page.
    /// </summary>
    private IEnumerator execPreload(Bundle bundle)
    {
        if(bundle.lfBase == null)
        {
            yield break;
        }
        foreach (var page in bundle.lfBase.Pages)
        {
            if (page == null)
            {
                continue;
            }
            TiniesObject candidate = null;
            bool spinwin = true;
            GuardianFactory.Instance.request(page.Identity,
                (tPresence) =>
                {
                }, (tObject) =>
                {
                    candidate = tObject;
                    spinwin = false;
                });

            yield return new WaitUntil(() => spinwin == false);

            // A null result is logged and that page is skipped, so the rest of the bundle still
            // preloads.
            if (candidate == null)
            {
                Debug.LogError("could not preload : "+page);
                continue;
            }

            if (candidate is TiniesPresence cp)
            {
                // The presence is dematerialized only after IsReadyDelayed.
                yield return new WaitUntil(() => cp.IsReadyDelayed);
                cp.dematerialize();
            }

        }
        
    }

    [System.Serializable]
    public struct Bundle
    {
        public LifletSignatures lfBase;
        public LifletSignatures lfAverage;
        public LifletSignatures lfFull;
    }
}
