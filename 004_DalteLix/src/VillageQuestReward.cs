using UnityEngine;

/// <summary>
/// Classe qui definit la recompense associée à un VillageCareActivity
/// </summary>
public class VillageQuestReward : OisterBase
{
    /// <summary>
    /// Empty by default. Reward types override it to grant something.
    /// </summary>
    public virtual void GiveReward()
    {

    }

   
}
