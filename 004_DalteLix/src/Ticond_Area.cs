/*
 * Area conditions: the abstract base seals evaluation and passes its serialized area tracker to
 * subclasses. One subclass checks that the area contains a tiny identity; the other compares how
 * many tinies the area contains.
 */
using System;
using DalteLix.Tico;
using UnityEngine;
using static TicondUIHelp;


[Serializable]
public abstract class TicondArea :TicondVisual
{
    public OisterAreaTinyTracker area;
    /// <summary>
    /// Sealed, so subclasses implement only Satisfied and always receive the serialized area.
    /// </summary>
    sealed protected override bool EvalSatisfied(){
        return Satisfied(area);
    }
    protected abstract bool Satisfied(OisterAreaTinyTracker area);
}


///if you want for : job + count ; multiple ticonds will be necessary
[Serializable]
public class TicondAreaContains : TicondArea
{

    [TinyStringPicker]
    public string identity ;
    /// <summary>
    /// Tests a single identity; a job plus a count needs separate conditions.
    /// </summary>
    protected override bool Satisfied(OisterAreaTinyTracker area)
    {
        return area.Contains(identity);
    }

    protected override Transform BuildVisual(TicondVisualBuilder builder)
    {
        // The icons are the generic tiny plus the last path segment of identity.
        return builder.Init().SetSize(DEFAULT_VISUAL_SIZE).AddFrame()
        .AddIcon("tiny")
        .AddIcon(System.IO.Path.GetFileName(this.identity))
        .Get();
    }
}
[Serializable]
public class TicondAreaCount : TicondArea
{
    public NumberComparator comparator;
    protected override bool Satisfied(OisterAreaTinyTracker area)
    {
        // The comparator's own rule decides the result for the area's current count.
        return comparator.Compare(area.ContainsCount());
    }
    protected override Transform BuildVisual(TicondVisualBuilder builder)
    {
        // Shows the comparator's reference value, not the live count.
        return builder.Init().SetSize(DEFAULT_VISUAL_SIZE).AddFrame()
            .AddIcon("tiny")
            .AddNumber(comparator.reference)
            .Get();
    }

}
