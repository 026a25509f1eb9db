/// <summary>
/// The slides of the power point overlay: a child named with the slide's name at its end shows it.
/// </summary>
public enum PowerPointSlide
{
    none,
    demo
}
