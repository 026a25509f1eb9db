/*
 * Same rope hook, limited to brains with the second swing capacity.
 */
using UnityEngine;

public class OisterAttachmentPoint2 : OisterAttachmentPoint
{
    public override bool IsSatisfiedBy(BrainBase brain) { return brain.HasCapacityOfType<KappaToSwing2>(); }
}
