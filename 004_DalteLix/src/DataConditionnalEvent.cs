using DalteLix.Tico;
using UnityEngine;

/// <summary>
/// An event of the game described by conditions: it is satisfied when they all hold. The first
/// condition is its main one.
/// </summary>
[CreateAssetMenu(menuName = "Merlies/Events/conditionnal event", order = 1)]
public class DataConditionnalEvent : TiniesScriptable
{
    [SerializeReference, SubclassSelector]
    public Ticond[] conditions = new Ticond[0];

    public Ticond MainCondition => conditions != null && conditions.Length > 0 ? conditions[0] : null;

    public bool IsSatisfied => TicoUtility.ConditionsAreSatisfied(conditions);
}
