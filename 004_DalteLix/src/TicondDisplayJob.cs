/*
 * Visual-only condition: it draws a frame with a tiny icon and the job icon, and its evaluation is
 * always unmet.
 */
using System;
using DalteLix.Tico;
using UnityEngine;
using static TicondUIHelp;


[Serializable]
public class TicondDisplayJob : TicondVisual
{

    [TinyStringPicker] public string identity;

    protected override Transform BuildVisual(TicondVisualBuilder builder)
    {
        // Only the last path segment of identity names the icon, e.g. "a/b/cook" gives "cook".
        return builder.Init().SetSize(DEFAULT_VISUAL_SIZE).AddFrame()
            .AddIcon("tiny")
            .AddIcon(System.IO.Path.GetFileName(identity))
            .Get();
    }
    protected override bool EvalSatisfied()
    {
        return false;
    }
}
