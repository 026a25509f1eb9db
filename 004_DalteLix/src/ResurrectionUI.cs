/*
 * Shows the resurrection tokens as a row of unit visuals, one per possible token, plus an optional
 * partial unit for quarter progress. At setup and on each token change, it shows the panel,
 * animates used units to consumed and the rest to filled, waits, then hides the panel. Two
 * cancellation sources linked to the component's destroy token keep this in order. One serves the
 * update sequence and the other is shared by Show and Hide, so a newer update or visibility change
 * cancels the one in progress.
 */
using Cysharp.Threading.Tasks;
using System;
using System.Linq;
using System.Threading;
using DalteLix.Anify;
using UnityEngine;

public class ResurrectionUI : TiniesObject
{
    [SerializeField] private ResurrectionTokens resurrectionTokens;
    [SerializeField]
    [SerializeReference, SubclassSelector]
    private UniversalAnimator appearance;
    [SerializeField] private VisualResurrectionUnit prefab;
    [SerializeField] private bool showPartialUnit;
    [SerializeField, VisibleWhenBool(nameof(showPartialUnit))] private VisualResurrectionPartialUnit partialPrefab;

    public bool hideAfterUpdateVisual = true;
    private VisualResurrectionUnit[] units;
    private VisualResurrectionPartialUnit partialUnit;

    private CancellationTokenSource visibilityCts;
    private CancellationTokenSource updateCts;

    protected override void setupInternal()
    {
        base.setupInternal();

        resurrectionTokens.tokensUpdated += OnTokensUpdated;

        SetupUI();
        // The units must exist before this first call because UpdateVisual reads units.Length.
        OnTokensUpdated(resurrectionTokens.Tokens);
    }

    public void RefreshUI()
    {
        CancelToken(ref updateCts);

        // Rebuilds from scratch, which picks up a changed maxTokens.
        Array.ForEach(units, unit => Destroy(unit.gameObject));

        if(partialUnit != null) Destroy(partialUnit.gameObject);

        SetupUI();
    }

    void SetupUI()
    {
        units = new VisualResurrectionUnit[resurrectionTokens.maxTokens];
        for (int i = 0; i < resurrectionTokens.maxTokens; i++)
        {
            var unit = Instantiate(prefab);
            ConfigureUnit(unit.transform);
            units[i] = unit;
        }

        if (showPartialUnit)
        {
            partialUnit = Instantiate(partialPrefab);
            ConfigureUnit(partialUnit.transform);
            partialUnit.SetPartCount(resurrectionTokens.tokenQuarter, resurrectionTokens.NormalizedQuarter);
        }
    }

    void ConfigureUnit(Transform unit)
    {
        unit.gameObject.SetActive(true);
        unit.SetParent(transform, false);
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        resurrectionTokens.tokensUpdated -= OnTokensUpdated;
        CancelToken(ref updateCts);
        CancelToken(ref visibilityCts);
    }

    void OnTokensUpdated(int tokens)
    {
        if(!ResurrectInput.ResurrectionUnlocked)
        {
            Debug.LogWarning("feature revive is LOCKED, won't animate");
            return;
        }
        UpdateVisual(tokens, RenewToken(ref updateCts)).Forget();
    }
    async UniTaskVoid UpdateVisual(int tokens, CancellationToken token)
    {
        // A cancelled Show does not stop the update; only this update's own token does.
        await Show().SuppressCancellationThrow();

        if (token.IsCancellationRequested) return;

        // Example: with 3 units and 1 token, consumed is 2, so units 0 and 1 play Consume and unit
        // 2 plays Fill.
        int consumed = units.Length - tokens;

        await UniTask.WhenAll(units.Select((unit, i) => i < consumed ? unit.Consume(token) : unit.Fill(token)));
        // Waits in scaled game time, so a slower time scale lengthens the pause before hiding.
        await UniTask.Delay(TimeSpan.FromSeconds(1.5f), DelayType.DeltaTime, PlayerLoopTiming.Update, token);

        if (hideAfterUpdateVisual) Hide().Forget();
    }

    public async UniTask Show()
    {
        if (appearance == null) return;

        var token = RenewToken(ref visibilityCts);
        await appearance.PlayAsync(token);
    }
    public async UniTask Hide()
    {
        if (appearance == null) return;

        var token = RenewToken(ref visibilityCts);
        await appearance.RewindAsync(token);
    }

    CancellationToken RenewToken(ref CancellationTokenSource cts)
    {
        CancelToken(ref cts);
        // Linking to destroyCancellationToken cancels any running animation when the component is
        // destroyed.
        cts = CancellationTokenSource.CreateLinkedTokenSource(destroyCancellationToken);
        return cts.Token;
    }

    static void CancelToken(ref CancellationTokenSource cts)
    {
        if (cts == null) return;

        cts.Cancel();
        cts.Dispose();
        cts = null;
    }
}
