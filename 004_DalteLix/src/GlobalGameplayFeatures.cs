/*
 * Keeps three flag sets in the save: exploration features, job powers and upgraded job powers.
 * Instance fetches them from SaveDispatcher on every access. initMissingData recreates any set
 * left null, for example by a read that skips constructors. resetData clears the sets in place.
 * stringify puts each set on its own line after the base text.
 */
using System;
using selnelix.save;

/// <summary>
/// Exploration features and job powers unlocked in the save.
/// </summary>
[Serializable]
public class GlobalGameplayFeatures : GlobalFeature
{
    public static GlobalGameplayFeatures Instance => SaveDispatcher.Fetch<GlobalGameplayFeatures>();

    public EnumFlagUnlock<GameplayFeatureExplo> featsExplo = new();
    public EnumFlagUnlock<GameplayFeaturePower> featsJobs = new();
    public EnumFlagUnlock<GameplayFeaturePower> featsJobsUpgraded = new();

    public override void initMissingData()
    {
        featsExplo ??= new EnumFlagUnlock<GameplayFeatureExplo>();
        featsJobs ??= new EnumFlagUnlock<GameplayFeaturePower>();
        featsJobsUpgraded ??= new EnumFlagUnlock<GameplayFeaturePower>();
    }

    public override void resetData()
    {
        // Expects all three sets to exist, which initMissingData ensures.
        featsExplo.reset();
        featsJobs.reset();
        featsJobsUpgraded.reset();
    }

    public override string stringify()
    {
        return base.stringify()
            + "\n" + featsExplo.stringify()
            + "\n" + featsJobs.stringify()
            + "\n upgraded " + featsJobsUpgraded.stringify();
    }
}
