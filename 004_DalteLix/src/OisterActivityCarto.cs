/*
 * Cartographer building activity. It expresses when a save exists and the global cartographer has
 * pending work. Running it resolves new discoveries and, when any were solved, plays the map
 * reveal feedback and sound. Placing the building unlocks the map if a save exists.
 */
using System.Collections;

public class OisterActivityCarto : OisterActivityBuilding
{
    public override void onBuildingPlaced()
    {
        base.onBuildingPlaced();
        if (SaveMgr.HasSave)
        {
            SaveViewEvents.doUnlockMap();
        }
    }

    protected override bool EvalMustExpress()
    {
        if (SaveMgr.HasSave && GlobalCartographer.Instance.hasSomethingForCarto())
        {
            return true;
        }
        return base.EvalMustExpress();
    }

    protected override IEnumerator ExecBuildingActivity()
    {
        // One frame passes before discoveries are solved.
        yield return null;
        if (GlobalCartographer.Instance.CartoSolveNewDiscoveries())
        {
            CommonUiMgr.instance.discoveryFeedback.callMapReveal(true, false);
            FmodWrapper.Instance.playGlobalEmitter("map_reveal");
            // Other triggers re-evaluate interaction after the map changes.
            OisterActivityTrigger.eventEvalInteract(false);
        }
    }

    public override string stringify()
    {
        string result = base.stringify();
        if (SaveMgr.HasSave)
        {
            result += stringifyFormatStatus(GlobalCartographer.Instance.hasSomethingForCarto(), "+carto.content");
            result = result + "\ncartographer?" + GlobalCartographer.Instance?.ToString();
        }

        return result;
    }

}
