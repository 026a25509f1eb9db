namespace ab.fests.gargantuan.action
{
    /// <summary>
    /// A selectable the player drives (a tiny): it gets the pad input the absorbs leave.
    /// </summary>
    public interface ISelectableControllable : ISelectable
    {
    }
}
