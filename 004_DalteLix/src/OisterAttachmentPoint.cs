/*
 * Accepts only brains that can swing, hooks them to this transform, then sets a rope-transit
 * controller state if grounded, otherwise the on-rope state.
 */
using DalteLix.Tico;
using UnityEngine;

public class OisterAttachmentPoint : OisterHookable
{
    public override bool IsSatisfiedBy(BrainBase brain) { return brain.HasCapacityOfType<KappaToSwing>(); }

    public override void StartInteraction(BrainBase brain, string actionUid)
    {
        brain.GetCapacityOfType<KappaToSwing>().HookTo(transform);
        if( brain.GetConcreteCapacityOfType<KappaCollisionInfo>().IsGrounded()) { brain.controller.SetState<MastaOnTransitToRopeInput>(); } else { brain.controller.SetState<MastaOnRopeInput>(); }
    }
}
