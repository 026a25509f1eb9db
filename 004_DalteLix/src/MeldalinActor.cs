/// <summary>
/// Actor of the explored world: it updates as meldalinUpdate, after its targets.
/// </summary>
public abstract class MeldalinActor<T> : OisterActor<T> where T : BrainBase
{
    protected override void oisterUpdate()
    {
        base.oisterUpdate();
        meldalinUpdate();
    }

    protected virtual void meldalinUpdate()
    {
    }
}
