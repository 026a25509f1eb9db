using System;
using System.Collections;
using ab.fests.gargantuan.action;
using DalteLix.Singleton;
using UnityEngine;

/// <summary>
/// A critter of the world: it carries capacities (its Kappa components), stands somewhere, may
/// be left to physics or driven by something else, and may be playable (taken by the player).
/// </summary>
public class BrainBase : TiniesPresence, ISelectable, iZoneCrosser
{
    const float ground_search_distance = 50f;

    bool playable = true;
    bool selectable = true;
    bool physicsActive = true;
    MastaController _controller;

    /// <summary>
    /// The input state of the critter (on a rope…).
    /// </summary>
    public MastaController controller => _controller ??= new MastaController(this);
    EphemeralObject ephemeral;

    /// <summary>
    /// Playable, and not kept from selection (a lost member is).
    /// </summary>
    protected bool IsPlayable => playable && selectable;

    /// <summary>
    /// Dematerializes the critter after a while left unselected, once flagged.
    /// </summary>
    public EphemeralObject Ephemeral => ephemeral ??= new EphemeralObject(this);

    /// <summary>
    /// Where the critter stands (its depth is kept).
    /// </summary>
    public Vector2 position
    {
        get => transform.position;
        set => transform.position = new Vector3(value.x, value.y, transform.position.z);
    }

    /// <summary>
    /// The first capacity of the critter that is a T; null when it has none.
    /// </summary>
    public T GetCapacityOfType<T>() where T : class => GetComponentInChildren<T>(true);

    public T GetConcreteCapacityOfType<T>() where T : class => GetCapacityOfType<T>();

    public bool HasCapacityOfType<T>() where T : class => GetCapacityOfType<T>() != null;


    // what the selector may queue: a critter says when it can be taken

    public virtual bool IsSelectable() => false;

    public bool isAbsorb() => false;

    public virtual void onSelected()
    {
    }

    public virtual void onUnselected()
    {
    }

    protected override void update()
    {
        base.update();
        controller.update();
    }

    /// <summary>
    /// Fires the animator trigger, then calls onOver once the state it leads to (on that layer)
    /// has played; at once when the critter has no animator.
    /// </summary>
    public void LockUntilAnimationIsOver(string trigger, string state, int layer, Action onOver)
    {
        StartCoroutine(execAnimationLock(trigger, state, layer, onOver));
    }

    IEnumerator execAnimationLock(string trigger, string state, int layer, Action onOver)
    {
        var animator = Appearance?.getAnimator();
        if (animator != null)
        {
            animator.SetTrigger(trigger);
            yield return new WaitUntil(() => animator.GetCurrentAnimatorStateInfo(layer).IsName(state));
            yield return new WaitWhile(() => animator.GetCurrentAnimatorStateInfo(layer).IsName(state));
        }
        onOver?.Invoke();
    }

    /// <summary>
    /// Selected by the player (in the selector's queue).
    /// </summary>
    public bool isSelected()
    {
        var selector = TinySelector.instance;
        if (selector == null)
        {
            return false;
        }
        var controllable = this as ISelectableControllable;
        return controllable != null && selector.isCurrentControllable(controllable);
    }

    /// <summary>
    /// A critter that is not playable leaves the player's selection and the team.
    /// </summary>
    public void SetPlayable(bool flag)
    {
        playable = flag;
        if (!playable) Singleton<TinyTeam>.instance.RemoveMember(this as BrainCritterTiny);
        if (!playable && isSelected())
        {
            TinySelector.instance.unqueueSelection((ISelectable)this);
        }
    }

    public void SetSelectable(bool flag)
    {
        selectable = flag;
    }

    /// <summary>
    /// Off while something else (a timeline) moves the critter: its body stops.
    /// </summary>
    public void SetPhysicsActive(bool active)
    {
        physicsActive = active;
        var body = GetComponent<Rigidbody2D>();
        if (body != null && !active)
        {
            body.velocity = Vector2.zero;
        }
    }

    /// <summary>
    /// The pad input stays locked until release holds.
    /// </summary>
    public void LockUntil(System.Func<bool> release)
    {
        StartCoroutine(execLockUntil(release));
    }

    System.Collections.IEnumerator execLockUntil(System.Func<bool> release)
    {
        fwp.buzz.Buzz.instance.setLock(this, true);
        yield return new WaitUntil(release);
        fwp.buzz.Buzz.instance.setLock(this, false);
    }

    public void spawnAt(Vector3 spawnPosition)
    {
        transform.position = spawnPosition;
        var body = GetComponent<Rigidbody2D>();
        if (body != null)
        {
            body.velocity = Vector2.zero;
        }
    }

    /// <summary>
    /// Spawns there (its depth kept), then down on the ground below when there is one.
    /// </summary>
    public void spawnAtSafe(Vector2 spawnPosition)
    {
        spawnAt(new Vector3(spawnPosition.x, spawnPosition.y, transform.position.z));
        spawnOnGround();
    }

    /// <summary>
    /// Drops the critter on the ground or platform below it, when there is one.
    /// </summary>
    public void spawnOnGround()
    {
        var mask = LayerMask.GetMask("Ground", "Platform");
        var hit = Physics2D.Raycast(position, Vector2.down, ground_search_distance, mask);
        if (hit.collider != null)
        {
            position = hit.point;
        }
    }

    public override string stringify()
    {
        return base.stringify()
            + stringifyFormatStatus(playable, "playable")
            + stringifyFormatStatus(physicsActive, "physics")
            + stringifyFormatStatus(isSelected(), "selected");
    }
}
