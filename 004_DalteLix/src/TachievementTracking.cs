/*
 * Satisfied when a save exists and the chosen village feature is defined and unlocked. For
 * villageMood, every ornament must also be unlocked.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Merlies/Achievements/+tachiev.tracking", order = 1)]
public class TachievementTracking : DataAchievement
{
	public GameplayFeatureVillage feature;

	public override bool isSatisfied()
	{
		if (!SaveMgr.HasSave)
		{
			return false;
		}
		// UNDEFINED counts as not configured and never satisfies.
		if (feature == GameplayFeatureVillage.UNDEFINED)
		{
			return false;
		}
		if (!GlobalVillageFeatures.Instance.featsVillage.isUnlock(feature))
		{
			TiniesAchievements.log("LOCKED : " + feature);
			return false;
		}
		if (feature == GameplayFeatureVillage.villageMood)
		{
			return GlobalVillageFeatures.Instance.ornements.isUnlockAll();
		}
		return true;
	}
}
