/// <summary>
/// The analog triggers of the pad: left (LT) and right (RT).
/// </summary>
public enum InputTriggers
{
    LT,
    RT
}
