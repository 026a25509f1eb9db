/// <summary>
/// The four directions of a stick.
/// </summary>
public enum InputCardinal
{
    left,
    up,
    right,
    down
}
