/*
 * Condition is met when the assigned frog is completed. Its visual shows a fly icon with flies
 * eaten out of flies needed.
 */
using System;
using DalteLix.Tico;
using UnityEngine;
using static TicondUIHelp;

[Serializable]
public class TicondFrog :TicondVisual
{
    public OisterFrog frog;
    protected override bool EvalSatisfied(){

        return frog.IsCompleted;
    }

    protected override Transform BuildVisual(TicondVisualBuilder builder)
    {
        ;
        // The fraction is read from the frog each time the visual is built, independent of the
        // last evaluation.
        return builder.Init().SetSize(Vector2.one)
        .AddIcon("fly")
        .AddCollectableFraction(frog.NbEaten,frog.nbrFliesToEat)
        .Get();
    }
}
