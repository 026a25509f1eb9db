/*
 * When the currently controlled brain dies, this waits one second and hands control to the living
 * team member nearest to where it died. A later death of the selected brain stops the pending
 * switch and restarts the wait with the new position.
 */
using System.Collections;
using System.Linq;
using ab.fests.gargantuan.action;
using DalteLix.PubSub;
using DalteLix.Singleton;
using UnityEngine;

public class AutoSelectionSwitcher : TiniesObject
{
    /// <summary>
    /// Cached so every switch reuses one wait instruction instead of allocating a new one.
    /// </summary>
    WaitForSeconds sleepOneSecond;
    Coroutine switchSelectionCoroutine;

    protected override void build()
    {
        base.build();

        sleepOneSecond = new WaitForSeconds(1);

        Singleton<MessageBroker>.instance.Subscribe<BrainDeathEvent>(OnBrainDeath);
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        Singleton<MessageBroker>.instance.Unsubscribe<BrainDeathEvent>(OnBrainDeath);
    }

    private void OnBrainDeath(in MessagePayload<BrainDeathEvent> msg)
    {
        if (IsCurrentlySelected(msg.data.deadBrain))
        {
            if(switchSelectionCoroutine != null) StopCoroutine(switchSelectionCoroutine);
            switchSelectionCoroutine = StartCoroutine(TryToSwitchSelectionAfterALittleWhile(msg.data.deadBrain.position));
        }
    }

    bool IsCurrentlySelected(BrainBase brain) => brain == TinySelector.instance.getCurrentControllable();

    IEnumerator TryToSwitchSelectionAfterALittleWhile(Vector2 deathPos)
    {
        yield return sleepOneSecond;

        var nextSelected = GetNearestAlive(deathPos);

        if (nextSelected != null) TinySelector.instance.setControllableSelection((ISelectableControllable)nextSelected);

        switchSelectionCoroutine = null;
    }

    BrainBase GetNearestAlive(Vector2 referencePosition)
    {
        // Squared distances keep the same order as real distances without a square root. If no
        // member is alive the result is null and the selection is left unchanged.
        return Singleton<TinyTeam>.instance
            .Where(tiny => !tiny.GetConcreteCapacityOfType<KappaToDie>().IsDead())
            .OrderBy(tiny => SquaredDistance(tiny.position, referencePosition))
            .FirstOrDefault();
    }

    float SquaredDistance(Vector2 a, Vector2 b) => (a - b).sqrMagnitude;
}
