using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Merlies/Achievements/+tachiev.visit", order = 1)]
public class TachievementVisit : DataAchievement
{
	public DataConditionnalEvent condev;

	// find if this trigger is for this
	public bool match(DataAnimatic anim)
	{
		// Matches only when the event's main condition is an animatic-seen condition for this same
		// animatic.
		if(anim==null || condev==null){
			return false;
		}
		TicondAnimaticSeen seen = condev.MainCondition as TicondAnimaticSeen;
		if(seen==null){
			return false;
		}
		return seen.animatic == anim;
	}
	
	public override bool isSatisfied()
	{
		// if the condition is animatic related --> use conditionnal events for achievements
		if(condev!=null){
			if(verbose){
				Debug.Log("condev:"+condev.GetType() + " ? " + condev);
			}
			return condev.IsSatisfied;
		}
		// Without a conditional event this is never satisfied.
		return false;
	}
}
