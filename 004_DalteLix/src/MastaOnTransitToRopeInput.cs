using UnityEngine;

/// <summary>
/// A grounded tiny goes up to the point it hooked, then hangs on the rope.
/// </summary>
public class MastaOnTransitToRopeInput : MastaState
{
    const float transit_speed = 8f;

    public override void update()
    {
        var swing = brain.GetCapacityOfType<KappaToSwing>();
        if (!swing.Hooked())
        {
            controller.ClearState();
            return;
        }
        Vector2 point = swing.HookPoint.position;
        brain.position = Vector2.MoveTowards(brain.position, point, transit_speed * Time.deltaTime);
        if (brain.position == point)
        {
            controller.SetState<MastaOnRopeInput>();
        }
    }
}
