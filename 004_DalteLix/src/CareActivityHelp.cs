/*
 * Help activity base: unless hard-locked, it registers under the "Help_" type, and it mirrors its
 * availability into the ShowManager's list of helpables.
 */
using UnityEngine;

public abstract class CareActivityHelp : CareActivityAnimated
{
    protected override void setupInternalEarly()
    {
        // Returning before base means none of the base early setup runs for a hard-locked help.
        if (HardLock) return;
        base.setupInternalEarly();

        activityType = "Help_";
        fwp.industries.facebook.TinyFacebook.sub(this);
    }

    public override void MakeAvailable()
    {
        base.MakeAvailable();
        CareActivitiesShowManager.Instance.SubscribeHelpable(this, true);
    }
    public override void MakeUnavailable()
    {
        base.MakeUnavailable();
        CareActivitiesShowManager.Instance.SubscribeHelpable(this, false);
    }

    

    protected override string getStamp() => "[CareActivity Help] ";
}
