using System;
using DalteLix.Tico;

/// <summary>
/// An order given to a brain (the one the selector picks), facing a side when asked.
/// </summary>
[Serializable]
public abstract class TicoutOrder : Ticout
{
    public enum Flip
    {
        Left,
        Right
    }

    public BrainSelector brainToOrder;
    public bool overrideFlip;
    public Flip flip;

    /// <summary>
    /// The visual is flipped to face left.
    /// </summary>
    protected void applyFlip(BrainBase brain)
    {
        if (overrideFlip)
        {
            brain.Appearance.FlipVisual(flip == Flip.Left);
        }
    }
}
