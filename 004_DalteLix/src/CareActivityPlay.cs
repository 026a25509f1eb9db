/*
 * Play activity base: unless hard-locked, it registers under "Play_", mirrors its availability
 * into the ShowManager's list of playables, and plays every victory effect on success.
 */
using UnityEngine;

public abstract class CareActivityPlay : CareActivityAnimated
{
    [Header("Playable Common")]

    [Tooltip("VFX qui seront lancé lors de la victoire de cette activité")]
    [SerializeField]
    protected ParticleSystem[] victoryVfxs;

    #region Virtual region
    protected override void setupInternalEarly()
    {
        // Returning before base skips all of the base early setup for a hard-locked play.
        if (HardLock) return;
        base.setupInternalEarly();

        activityType = "Play_";
        fwp.industries.facebook.TinyFacebook.sub(this);
    }


    public override void MakeAvailable()
    {
        base.MakeAvailable();
        CareActivitiesShowManager.Instance.SubscribePlayable(this, true);
    }
    public override void MakeUnavailable()
    {
        base.MakeUnavailable();
        CareActivitiesShowManager.Instance.SubscribePlayable(this, false);
    }

    public override void OnActivitySuccess()
    {
        base.OnActivitySuccess();

        LaunchVictoryFX();
    }

    #endregion

    protected void LaunchVictoryFX()
    {
        // victoryVfxs must be assigned; null entries are skipped, and each effect's GameObject is
        // enabled before Play so that the effect is visible.
        foreach (var vfx in victoryVfxs)
        {
            vfx?.gameObject.SetActive(true);
            vfx?.Play();
        }
    }

    protected override string getStamp() => "[CareActivity Play] ";
}
