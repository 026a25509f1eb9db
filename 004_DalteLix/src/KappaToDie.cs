using DalteLix.PubSub;
using DalteLix.Singleton;
using UnityEngine;

/// <summary>
/// Capacity of a critter that can die; its death is published to the message broker.
/// </summary>
public class KappaToDie : MonoBehaviour
{
    bool dead;

    public bool IsDead() => dead;

    public void Die()
    {
        if (dead) return;
        dead = true;
        Singleton<MessageBroker>.instance.Publish(new BrainDeathEvent { deadBrain = GetComponentInParent<BrainBase>() });
    }

    /// <summary>
    /// Back to life, and selectable again (a member killed while lost was not).
    /// </summary>
    public void Revive()
    {
        dead = false;
        GetComponentInParent<BrainBase>().SetSelectable(true);
    }
}
