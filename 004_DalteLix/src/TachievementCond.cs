/*
 * Achievement that is never satisfied, because isSatisfied returns false unconditionally.
 */
using UnityEngine;

public class TachievementCond : DataAchievement
{
	public override bool isSatisfied()
	{
		return false;
	}
}
