/*
 * Harbour travel activity with an empty timeline, which takes one frame, and the "harbour_arrival"
 * arrival state machine.
 */
using System.Collections;

public class OisterActivityDock : OisterActivityTravel
{
    protected override IEnumerator ExecTimeline()
    {
        yield return null;
    }

    protected override string GetArrivalFsmName()
    {
        return "harbour_arrival";
    }
}
