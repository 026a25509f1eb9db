/*
 * Achievement satisfied when every non-null Ticond in ticonds reports satisfied. A null or empty
 * array is never satisfied.
 */
using DalteLix.Tico;
using UnityEngine;
[CreateAssetMenu(menuName = "Merlies/Achievements/+tachiev.check", order = 1)]
public class TachievementCheck:DataAchievement
{
	[SerializeReference]
	[SubclassSelector]
	public Ticond[] ticonds;
	
	public override bool isSatisfied()
	{
		if(ticonds == null){
			return false;
		}
		if(ticonds.Length == 0){
			return false;
		}
		// Stops at the first failing condition. Null entries are logged and skipped, so an array
		// holding only nulls, e.g. [null], returns true.
		foreach(var con in ticonds){
			if(con==null){
				TiniesAchievements.log("null ticond ?", this);
				continue;
			}
			if(con.IsSatisfied()){
				TiniesAchievements.log("achiev.check:ticond."+con.GetType() + ".OK", this);
				TiniesAchievements.log(con.stringify());
			}else{
				TiniesAchievements.log("achiev.check:ticond."+con.GetType() + ".NOK", this);
				// With verbose set by the eval context action, the failing condition's dump also
				// goes to the console.
				if(verbose){
					Debug.Log(con.stringify());
				}
				return false;
			}
		}
		TiniesAchievements.log("achiev.check:ALL OK (x"+ticonds.Length+")", this);
		return true;
	}
}
