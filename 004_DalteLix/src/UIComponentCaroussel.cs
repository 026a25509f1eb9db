using System.Linq;
using DalteLix.UIComponent;
using UnityEngine;

/// <summary>
/// A row of items the stick goes through, one current at a time (round the row). Each change of
/// the current item is told to the mediator as "CHILD_SELECTION". Disabled, it no longer moves.
/// Its slot (when it has one) shows the current item and tells the mediator through it.
/// </summary>
public class UIComponentCaroussel : UIComponent
{
    public const string notif_selection = "CHILD_SELECTION";

    [SerializeField]
    UIComponentCarousselItemToggle slot;

    CarousselItemContent[] contents = new CarousselItemContent[0];
    int current;
    bool disabled;

    public override void Init()
    {
        AddChild(slot);
        base.Init();
        if (slot != null)
        {
            slot.SetMediator(this);
        }
    }

    /// <summary>
    /// New items; the first one becomes current.
    /// </summary>
    public void SetContent(CarousselItemContent[] items)
    {
        contents = items;
        disabled = false;
        select(0);
    }

    public bool IsEmpty() => contents.Length == 0;

    public int GetCurrentItemIndex() => current;

    public CarousselItemContent[] getContents() => contents;

    public UIComponent GetCurrentSlot() => slot;

    public int CountToggled => contents.Count(c => c.selected);

    /// <summary>
    /// Back to the first item.
    /// </summary>
    public void ResetCaroussel()
    {
        select(0);
    }

    /// <summary>
    /// Goes step items on (the callers give the sign: MoveNext(1), MovePrev(-1)).
    /// </summary>
    public void MoveNext(int step)
    {
        move(step);
    }

    public void MovePrev(int step)
    {
        move(step);
    }

    public void Disable()
    {
        disabled = true;
    }

    void move(int step)
    {
        if (disabled || IsEmpty())
        {
            return;
        }
        select(((current + step) % contents.Length + contents.Length) % contents.Length);
    }

    void select(int index)
    {
        current = index;
        if (slot != null && !IsEmpty())
        {
            slot.SetContent(contents[index]);
        }
        if (!IsEmpty())
        {
            SendNotification(notif_selection);
        }
    }
}
