/// <summary>
/// The tiny hangs at the point it hooked; the south button lets go.
/// </summary>
public class MastaOnRopeInput : MastaState
{
    public override void update()
    {
        var swing = brain.GetCapacityOfType<KappaToSwing>();
        if (swing.Hooked())
        {
            brain.position = swing.HookPoint.position;
        }
    }

    public override bool onButton(InputButtons type, bool status)
    {
        if (type != InputButtons.PAD_SOUTH || status)
        {
            return false;
        }
        brain.GetCapacityOfType<KappaToSwing>().Unhook();
        controller.ClearState();
        return true;
    }
}
