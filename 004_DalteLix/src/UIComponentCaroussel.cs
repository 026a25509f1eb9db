using DalteLix.UIComponent;

/// <summary>
/// A row of items the stick goes through, one current at a time (round the row). Each change of
/// the current item is told to the mediator as "CHILD_SELECTION". Disabled, it no longer moves.
/// </summary>
public class UIComponentCaroussel : UIComponent
{
    public const string notif_selection = "CHILD_SELECTION";

    CarousselItemContent[] contents = new CarousselItemContent[0];
    int current;
    bool disabled;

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
        if (!IsEmpty())
        {
            SendNotification(notif_selection);
        }
    }
}
