/// <summary>
/// Something the TinySelector can queue: told when it enters and leaves the queue. An item that
/// absorbs keeps the pad input from the items under it.
/// </summary>
public interface ISelectable
{
    bool IsSelectable();
    bool isAbsorb();
    void onSelected();
    void onUnselected();
}
