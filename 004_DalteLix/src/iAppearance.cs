/// <summary>
/// An object whose look is driven through an appearance wrapper.
/// </summary>
public interface iAppearance
{
    WrapperAppearance appearance { get; }
}
