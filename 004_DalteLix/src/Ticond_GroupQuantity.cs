using System;
using DalteLix.Tico;
using UnityEngine;
using static TicondUIHelp;


//ticond "count" requires 1 image but a number instead of multiple
[Serializable]
public class TicondGroupContains : TicondVisual
{

    public BrainSelector groupOf ;

    [TinyStringPicker] 
    public string identity;
    /// <summary>
    /// True as soon as any member with a tiny brain has the job. Members with other brain types are
    /// skipped. No group, circus or member list is unmet.
    /// </summary>
    protected override bool EvalSatisfied(){
        var circus = groupOf.Get()?.GetConcreteCapacityOfType<KappaCircusProxy>();
        var members = circus?.GetMembers();
        if (members == null)
            return false;

        foreach(var circusMember in members){
            BrainCritterTiny tinyBrain = circusMember.brain as BrainCritterTiny;
            if (tinyBrain == null)
                continue ;
            if (tinyBrain.signature.isJob(identity))
                return true;
        }
        return false ;
    }
    /// <summary>
    /// Shows the job icon only. Counting needs TicondGroupCount.
    /// </summary>
    protected override Transform BuildVisual(TicondVisualBuilder builder)
    {
        return builder.Init().SetSize(DEFAULT_VISUAL_SIZE).AddFrame()
        .AddIcon("tiny")
        .AddIcon(System.IO.Path.GetFileName(identity))
        .Get();
    }
}
[Serializable]
public class TicondGroupCount : TicondVisual
{

    public BrainSelector groupOf ;
    public NumberComparator comparator ;


    /// <summary>
    /// Compares the circus member count with the comparator. A missing group or circus is unmet.
    /// </summary>
    protected override bool EvalSatisfied(){
        var circus = groupOf.Get()?.GetConcreteCapacityOfType<KappaCircusProxy>();
            if (circus == null)
                return false;
        return  comparator.Compare( circus.Count());
    }
    protected override Transform BuildVisual(TicondVisualBuilder builder)
    {
        // The badge shows the comparator's reference, not the live count.
        return builder.Init().SetSize(DEFAULT_VISUAL_SIZE).AddFrame()
        .AddIcon("tiny")
        .AddNumber(comparator.reference)
        .Get();
    }
}
