/// <summary>
/// A selectable that takes the pad before the controllables: menus, screens, popups.
/// </summary>
public interface ISelectableAbsorb : ISelectable
{
}
