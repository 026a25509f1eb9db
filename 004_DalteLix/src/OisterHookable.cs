/// <summary>
/// Touchable a tiny can hook itself to, when the tiny has what it takes (IsSatisfiedBy).
/// </summary>
public abstract class OisterHookable : OisterTouchable
{
    public virtual bool IsSatisfiedBy(BrainBase brain) => true;
}
