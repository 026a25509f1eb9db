/// <summary>
/// What the pad does to a brain now: one input state at a time (none: the brain's own).
/// </summary>
public class MastaController
{
    readonly BrainBase brain;
    MastaState state;

    public MastaController(BrainBase brain)
    {
        this.brain = brain;
    }

    public void SetState<T>() where T : MastaState, new()
    {
        setState(new T());
    }

    /// <summary>
    /// Back to the brain's own input.
    /// </summary>
    public void ClearState()
    {
        setState(null);
    }

    void setState(MastaState next)
    {
        state = next;
        next?.enter(brain, this);
    }

    public void update()
    {
        state?.update();
    }

    public bool onButton(InputButtons type, bool status)
    {
        return state != null && state.onButton(type, status);
    }
}
