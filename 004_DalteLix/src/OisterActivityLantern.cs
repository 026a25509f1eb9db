using System.Collections;

/// <summary>
/// Building activity that sends the village lanterns, one step at a time: each step sent brings
/// one idle tiny (oisif) to the village. The step count is kept by GlobalVillageFeatures.
/// </summary>
public class OisterActivityLantern : OisterActivityBuilding
{
    bool failed;

    /// <summary>
    /// Lantern steps sent so far.
    /// </summary>
    public static int CurrentStep => (int)GlobalVillageFeatures.Instance.lanternCount;

    /// <summary>
    /// Idle tinies brought by the lanterns sent so far.
    /// </summary>
    public static uint GetOisifCount() => CountOisifPanel((uint)CurrentStep);

    /// <summary>
    /// Idle tinies in the village once the given step is sent.
    /// </summary>
    public static uint CountOisifPanel(uint step) => step;

    protected override bool HasFailed => failed;

    /// <summary>
    /// A building of the village changed (its landlord came or left): what the lantern offers
    /// may have changed.
    /// </summary>
    public void onBuildingCountChanged(OisterBuilding building)
    {
        refreshInteractivity();
    }

    protected override bool EvalMustExpress() => !SaveViewEvents.LanternAllSent;

    /// <summary>
    /// Sends the next lantern; fails once every step is sent.
    /// </summary>
    protected override IEnumerator ExecBuildingActivity()
    {
        failed = SaveViewEvents.LanternAllSent;
        if (!failed)
        {
            GlobalVillageFeatures.Instance.incrLanternStep();
        }
        yield return null;
    }
}
