/*
 * Achievement database asset holding five serialized category lists. A forced validation rebuilds
 * the flat achievements list from them in the fixed order tutos, achievers, progressions,
 * animatics, explos. checkAll walks that flat list through TiniesAchievements.check. The public
 * check bool works as an inspector toggle that triggers checkAll during play. GetAnimatic searches
 * only the animatics list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Merlies/Achievements/+achievements", order = 1)]
public class DataAchievements : TiniesScriptable
{
	[SerializeField]
	private List<DataAchievement> tutos = new List<DataAchievement>();

	[SerializeField]
	private List<DataAchievement> achievers = new List<DataAchievement>();

	[SerializeField]
	private List<DataAchievement> progressions = new List<DataAchievement>();

	[SerializeField]
	private List<DataAchievement> animatics = new List<DataAchievement>();

	[SerializeField]
	private List<DataAchievement> explos = new List<DataAchievement>();

	[ReadOnly]
	public List<DataAchievement> achievements = new List<DataAchievement>();

	public bool check;

	[ContextMenu("check all")]
	private void cmCheckAll()
	{
		checkAll(verbose: true);
	}

	public void checkAll(bool verbose = false)
	{
		// Without a live TiniesAchievements nothing is evaluated.
		if (TiniesAchievements.Instance == null)
		{
			return;
		}
		TiniesAchievements.log("db.precheck x" + achievements.Count);
		foreach (DataAchievement achievement in achievements)
		{
			// verbose is passed on as check's logFlow, mirroring each verdict to the flow log.
			TiniesAchievements.Instance.check(achievement, verbose);
		}
	}

	public TachievementVisit GetAnimatic(DataAnimatic animatic)
	{
		foreach (DataAchievement entry in animatics)
		{
			// Entries that are not TachievementVisit are skipped. The first match is returned, or
			// null when none matches.
			if (entry is TachievementVisit tachievementVisit && tachievementVisit.match(animatic))
			{
				return tachievementVisit;
			}
		}
		return null;
	}

	protected override void reactValidate(bool force)
	{
		base.reactValidate(force);
		// The list is rebuilt only on forced validation, and an asset placed in two categories
		// appears twice.
		if (force)
		{
			achievements.Clear();
			achievements.AddRange(tutos);
			achievements.AddRange(achievers);
			achievements.AddRange(progressions);
			achievements.AddRange(animatics);
			achievements.AddRange(explos);
		}
		if (check)
		{
			// Cleared first so the toggle acts once. Outside play mode or without an instance, the
			// click is consumed without checking.
			check = false;
			if (Application.isPlaying && TiniesAchievements.Instance != null)
			{
				checkAll();
			}
		}
	}
}
