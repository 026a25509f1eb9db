/*
 * Forwards activity changes from TrackerInactivity to the FMOD moving flag, sending 1 when active
 * and 0 when inactive.
 */
using FMOD.Studio;
using UnityEngine;

public class SndInactivity : TiniesObject
{
    private bool lastActivity;

    protected override void setupLate()
    {
        base.setupLate();
        // Subscribes in setupLate, after the base setup has run.
        TrackerInactivity.instance.OnActivityChanged += onActivityChange;
        
    }

    private void onActivityChange( bool activity)
    {
        // lastActivity starts false, so only transitions reach FMOD and a first inactive report
        // sends nothing.
        if (lastActivity == activity)
            return;
        
        if (activity)
        {
            evtActivity();
        }
        else
        {
            evtInactivity();
        }
        
        
        
        lastActivity = activity;
    }
    

  
    private void evtInactivity()
    {
        FmodWrapper.Instance.setIsTinyMoving(0);
    }


    private void evtActivity()
    {
        FmodWrapper.Instance.setIsTinyMoving(1);
    }
}
