using UnityEngine;

/// <summary>
/// The look of an owner: its visual pivot (the "Visual" child), the animator and the renderers
/// under it.
/// </summary>
public class WrapperAppearance
{
    /// <summary>
    /// Logs every visual change while set.
    /// </summary>
    public static bool _verbose;

    public const string visual_pivot_name = "Visual";

    protected readonly Component owner;
    protected Transform pivot;
    Animator animator;
    Renderer[] renderers;
    int[] baseSortingOrders;

    public WrapperAppearance(Component owner)
    {
        this.owner = owner;
    }

    public Transform VisualPivot => pivot;
    public bool HasAnimator => animator != null;

    /// <summary>
    /// Gathers what lies under the visual pivot; false when the owner has no visual pivot.
    /// </summary>
    protected bool gather()
    {
        pivot = getVisualPivot(owner.transform);
        if (pivot == null)
        {
            return false;
        }
        animator = pivot.GetComponentInChildren<Animator>(true);
        renderers = pivot.GetComponentsInChildren<Renderer>(true);
        baseSortingOrders = new int[renderers.Length];
        for (int i = 0; i < renderers.Length; i++)
        {
            baseSortingOrders[i] = renderers[i].sortingOrder;
        }
        return true;
    }

    /// <summary>
    /// The child named "Visual" of a root; null when there is none.
    /// </summary>
    public static Transform getVisualPivot(Transform root)
    {
        return root.Find(visual_pivot_name);
    }

    public Animator getAnimator() => animator;

    /// <summary>
    /// Back to the look it had at setup: the animator restarts from its default state and the
    /// renderers take their own sorting order again.
    /// </summary>
    public virtual void reset()
    {
        if (animator != null)
        {
            animator.Rebind();
        }
        SetSortingOrder(0);
    }

    public void SetBool(string param, bool value)
    {
        if (animator == null)
        {
            return;
        }
        log("bool " + param + "=" + value);
        animator.SetBool(param, value);
    }

    public void SetTrigger(string param)
    {
        if (animator == null)
        {
            return;
        }
        log("trigger " + param);
        animator.SetTrigger(param);
    }

    /// <summary>
    /// Mirrors the visual (it faces left) or puts it back.
    /// </summary>
    public void FlipVisual(bool flip)
    {
        if (pivot == null)
        {
            return;
        }
        var scale = pivot.localScale;
        scale.x = Mathf.Abs(scale.x) * (flip ? -1f : 1f);
        pivot.localScale = scale;
    }

    /// <summary>
    /// Shifts every renderer from its own order by the given one, so parts keep their layering:
    /// -1 draws the whole owner one step behind its place.
    /// </summary>
    public void SetSortingOrder(int order)
    {
        if (renderers == null)
        {
            return;
        }
        for (int i = 0; i < renderers.Length; i++)
        {
            if (renderers[i] != null)
            {
                renderers[i].sortingOrder = baseSortingOrders[i] + order;
            }
        }
    }

    protected void log(string msg)
    {
        if (_verbose)
        {
            Debug.Log(owner.name + ".appearance : " + msg, owner);
        }
    }

    public virtual string stringify()
    {
        return "pivot:" + (pivot != null ? pivot.name : "-none-")
            + " animator:" + (animator != null ? animator.name : "-none-")
            + " renderers x" + (renderers != null ? renderers.Length : 0);
    }
}
