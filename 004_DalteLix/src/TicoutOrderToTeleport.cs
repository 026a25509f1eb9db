using System;
using UnityEngine;

/// <summary>
/// The ordered brain is put at the destination at once; resetState gives it back its look from
/// setup (animator pose).
/// </summary>
[Serializable]
public class TicoutOrderToTeleport : TicoutOrder
{
    public Transform destination;
    public bool resetState;

    public override void Execute()
    {
        BrainBase brain = brainToOrder?.Get();
        if (brain == null || destination == null)
        {
            Debug.LogWarning("order.teleport : no brain or no destination");
            return;
        }
        brain.spawnAt(destination.position);
        if (resetState)
        {
            brain.Appearance.reset();
        }
        applyFlip(brain);
    }
}
