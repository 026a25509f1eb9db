/// <summary>
/// An input state of a brain (see MastaController).
/// </summary>
public abstract class MastaState
{
    protected BrainBase brain;
    protected MastaController controller;

    public void enter(BrainBase brain, MastaController controller)
    {
        this.brain = brain;
        this.controller = controller;
        onEnter();
    }

    protected virtual void onEnter()
    {
    }

    /// <summary>
    /// Each frame while the brain is there.
    /// </summary>
    public virtual void update()
    {
    }

    /// <summary>
    /// A button of the pad; true when used.
    /// </summary>
    public virtual bool onButton(InputButtons type, bool status) => false;
}
