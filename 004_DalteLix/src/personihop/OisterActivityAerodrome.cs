/*
 * A travel activity with no arrival state machine name and a timeline step that only waits one
 * frame.
 */
namespace personihop
{
    public class OisterActivityAerodrome : OisterActivityTravel
    {
        protected override string GetArrivalFsmName() => string.Empty;

        protected override System.Collections.IEnumerator ExecTimeline()
        {
            yield return null;
        }

    }
}
