using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;


/// <summary>
/// keeps track of when user shows activity.
/// this is based on a "best activity ever" logic,
/// so says it's not inactive only after a cvertqin TIER is reached
/// </summary>
public class TrackerInactivity : TiniesObjectUpdateOptIn, ISelectableJoy
{
    public static TrackerInactivity instance;
   
    /// <summary>
    /// Seconds of inactivity accumulated since the last rewind. 0 means activity was seen and no
    /// idle tick has run since.
    /// </summary>
    [SerializeField][ReadOnly] float timer;
    public ActivityInfo activity = new ActivityInfo();
    /// <summary>
    /// Holds one timeout per owner. Subscribing again with the same owner keeps the first callback
    /// and threshold.
    /// </summary>
    Dictionary<Object,TimeoutCouple> candidates = new Dictionary<Object, TimeoutCouple>();
    public System.Action<bool> OnActivityChanged;


    protected override bool isVerbose(){
        return base.isVerbose() ;
    }
    public bool IsSelectable()
    {
        return true; 
    }

    /// <summary>
    /// #high,due to joystick precision
    /// this is the precision by which the activity will be detected
    /// examples : 
    /// 0.01 is 10x per second,very precise but continuous input needed
    /// 20 is 1 per 20 seconds, imprecise 
    /// 04 is 5 per seconds, good average
    /// 10 is 0.1 per second, nice average
    /// </summary>
    uint Frequency { get { return 10; } }


    public bool isAbsorb()
    {
        return false;
    }

    protected override void build()
    {
        base.build();
        instance = this;
    }
    protected override void setupLate()
    {
        base.setupLate();
        TinySelector.instance.queueSelection(this);
    }


    public void restartTimer()
    {
        // At 0 no candidate can be timed out, because they fire only when the timer exceeds a
        // positive target. So there is nothing to rewind.
        if (timer <= 0)
            return;
        timer = 0 ;
        foreach (var kvp in candidates){
            kvp.Value.OnRewind();
        }
    }

    public void sub(Object owner, System.Action onTimeout, float timeoutTime){
        timeoutTime = Mathf.Max(freqToTime(Frequency),timeoutTime);//cannot accept anything < to our frequency
        TimeoutCouple couple ;
        // For a known owner, the new onTimeout and timeoutTime are ignored. Only the timer is
        // restarted.
        if (candidates.ContainsKey(owner)){
            couple = candidates[owner];
        }else{
            couple = new TimeoutCouple(timeoutTime,onTimeout);
            candidates.Add(owner,couple);
        }
        restartTimer();//when we (re)subscribe , we want them to fire when it's not activity anymore ;so, timeout will be ~ count 
    }
    public void unsub (Object owner){
        if (candidates.ContainsKey(owner)){
            candidates.Remove(owner);
        }
    }
    public void onJoyLeft(Vector2 value)
    {   
        // Only the left stick counts as activity. Right stick input is dropped.
        activity.joyLeft = value; 
    }
    public void onJoyRight(Vector2 value){
        ;
    }

    bool isTimerStuck(){
        // With no selector the timer runs. With a selector but no current tiny, updates pause.
        if (TinySelector.instance == null)
            return false;
        if (TinySelector.instance.getCurrentTiny() == null)
            return true; 
        return false ;
    }
    protected override void optiUpdate()
    {
        base.optiUpdate();
        if (candidates == null) //pre load
            return;
        if (isTimerStuck())//in player missing original init
            return;

        // Activity only resets a timer that has accrued time. That reports true once per idle
        // stretch, and does nothing while already at 0.
        if (activity.HasActivity){
            if (timer>0){
                OnActivityChanged?.Invoke(true);
                restartTimer();
                return;
            }
        }else{
            
            // The first idle tick after activity reports false once. Later ticks only accumulate.
            if (timer<=0)
                OnActivityChanged?.Invoke(false);
            timer +=  freqToTime() ; //s
            // Each candidate fires at most once per stretch, on the first tick where the timer
            // exceeds its target.
            foreach (var kvp in candidates){
                kvp.Value.UpdTimeout(timer);
            }
        }
    }
    public void onSelected()
    {
        // Selection restarts the count and starts updates at Frequency. Unselecting stops them,
        // which freezes the timer.
        this.restartTimer();
        optin_update(Frequency);
    }
    public void onUnselected()
    {
        optout_update();
    }
    
    [ContextMenu("force VERY LATE")]
    public void forceVeryLate(){
        // Pushes the timer past any threshold, so candidates fire on the next update without stick
        // input.
        timer = 999999 ;
    }

    public override string stringify(){
        string s = base.stringify();
        
        s += "\nFrequency:"+this.Frequency.ToString();
        s += "\ntime?" + timer.ToString() ;
        s += stringifyFormatStatus(isTimerStuck(),"timer.stuck");

        if (this.candidates.Count <= 0)
            s += "\nNO CANDIDATES";
        else
            s += "\ncandidates x" + this.candidates.Count.ToString();

        return s;
    }
    





    [System.Serializable]
    public class ActivityInfo{
        public Vector2 joyLeft;
        public bool HasActivity{
            get{
                // Exact zero test: any non-zero left-stick value, however small, counts as
                // activity.
                if (joyLeft.sqrMagnitude !=0)
                    return true;
                return false;
            }
        }

    }
    /// <summary>
    /// One subscriber's callback and threshold. It fires once, then needs OnRewind before it can
    /// fire again.
    /// </summary>
    public class TimeoutCouple{
        System.Action onTimeout;
        float targetTime ;

        public TimeoutCouple(float tmOut, System.Action onOut){
            onTimeout = onOut;
            timedout = false;
            targetTime = tmOut ;
        }


        bool timedout;
        public void OnRewind(){
            timedout = false;
        }
        public void UpdTimeout(float time){
            if (timedout) //si on timeout 1 fois on attend un rewind pour requeue
                return;
            // Strictly greater. With a target of 1, a timer of exactly 1 does not fire yet.
            if (time > targetTime){
                OnTimeout();
            }
        }
        public void OnTimeout(){
            if(timedout){
                Debug.LogWarning("already timedout ?");
                return;
            }
            timedout = true;
            
            onTimeout?.Invoke();
        }
     
    }
}
