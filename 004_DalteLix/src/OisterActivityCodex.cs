/*
 * Codex trigger with no landlord. It opens the codex overlay, waits for the open callback to hand
 * over the overlay, opens the page for codexType, and ends only when that overlay reference
 * compares equal to null.
 */
using System.Collections;
using DalteLix.Tico;
using UnityEngine;

public class OisterActivityCodex : OisterActivityTrigger
{
    [Header("codex")]
    [SerializeField]
    private MetaType codexType;

    protected override Ticond[] GetTiconds()
    {
        return null;
    }

    protected override string GetActivityCinematicBlockerUid()
    {
        // Blocker uid is "codex:" followed by the codexType name.
        return "codex:" + codexType;
    }

    protected override IEnumerator execTriggerActivity()
    {
        yield return base.execTriggerActivity();

        OverlayEncyclopedia codex = null;
        TiniesOverlay.openOverlay(TiniesOverlays.codex, delegate (OverlayEncyclopedia ovl)
        {
            codex = ovl;
        });

        yield return new WaitUntil(() => codex != null);
        codex.openCodex(codexType);

        yield return new WaitUntil(() => codex == null);
    }

    protected override void evalInterruptions()
    {
        base.evalInterruptions();
    }
}
