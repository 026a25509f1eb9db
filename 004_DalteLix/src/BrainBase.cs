using ab.fests.gargantuan.action;
using UnityEngine;

/// <summary>
/// A critter of the world: it carries capacities (its Kappa components), stands somewhere, may
/// be left to physics or driven by something else, and may be playable (taken by the player).
/// </summary>
public class BrainBase : TiniesPresence
{
    const float ground_search_distance = 50f;

    bool playable = true;
    bool selectable = true;
    bool physicsActive = true;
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
    /// A critter that is not playable leaves the player's selection.
    /// </summary>
    public void SetPlayable(bool flag)
    {
        playable = flag;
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
