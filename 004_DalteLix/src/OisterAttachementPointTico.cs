/*
 * Hooks the brain exactly as the base attachment point does, then runs every configured ticout.
 */
using DalteLix.Tico;
using UnityEngine;

public class OisterAttachementPointTico : OisterAttachmentPoint
{
    [SubclassSelector]
    [SerializeReference] public Ticout[] ticouts;

    public override void StartInteraction(BrainBase brain, string actionUid)
    {
        base.StartInteraction(brain, actionUid);
        TicoUtility.ExecuteAll(ticouts);
    }
}
