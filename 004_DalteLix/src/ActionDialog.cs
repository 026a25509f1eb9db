/*
 * Activity actions are stored as action/value string pairs, and an action can be split on "=" into
 * a theme and a value. Subclasses add a dialog step that plays a dialog and waits for it to
 * finish, an interruption form whose key is prefixed with "!", and a feature-lock form.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class ActivityAction
{
    public const string activity_action_separator = "=";

    public string action;
    /// <summary>
    /// example is chosen dialog uid, tutorization uid, actor uid charge
    /// </summary>
    public string value;
    public bool _override;
    public DataActionVerb verb;

    public bool IsOverride => _override;
    /// <summary>
    /// Sets the override flag and returns the assigned value, which is always true.
    /// </summary>
    public bool flagOverride() => _override = true;

    public ActivityAction(string act, string val="", DataActionVerb ver=null)
    {
        action = act;
        value = val;
        verb = ver;
    }

    public string stringify()
    {
        return $"<{GetType()}>{action}={value}";
    }

    public virtual System.ValueTuple<string, string> GetAction() => new System.ValueTuple<string, string>(action, value);
    public virtual IEnumerator exec()
    {
        yield return null;
    }

    /// <summary>
    /// For an action such as "dialog=abc" this returns "abc", the second "="-separated part; with
    /// no separator the value field is returned instead.
    /// </summary>
    public string ActivityActionValue { get {
            // check if there is a "=" present in action string
            if (action.Contains(activity_action_separator))
            {
                return action.Split(activity_action_separator)[1];
            }

            return value;
        }
    }

    /// <summary>
    /// For "dialog=abc" this returns "dialog"; an action without a separator is returned whole.
    /// </summary>
    public string ActivityActionTheme
    {
        get
        {
            string actionstr = action;
            if (actionstr.Contains(activity_action_separator))
            {
                return actionstr.Split(activity_action_separator)[0];
            }

            return actionstr;
        }
    }
}

[System.Serializable]
public class ActionInterruption : ActivityAction
{
    public ActionInterruption(string interrUid) : base(interrUid, "")
    {

    }

    /// <summary>
    /// Interruptions report their key with a leading "!", so "ticond" becomes "!ticond", and the
    /// value is left as is.
    /// </summary>
    public override (string, string) GetAction() => new System.ValueTuple<string, string>("!" + action, value);
}

public class InterruptionTicond : ActionInterruption
{
    public InterruptionTicond() : base("ticond") { }
}


/// action to play at activity exec moment
public class ActionDialog : ActivityAction
{
    public const string activity_theme_dialog = "dialog";

    /// <summary>
    /// formatForDialog("abc") gives "dialog=abc", the shape that the theme and value getters split
    /// back apart.
    /// </summary>
    public static string formatForDialog(string duid) 
    {
        return activity_theme_dialog + activity_action_separator + duid;
    }
    public ActionDialog(string duid, DataActionVerb ver = null) : base(activity_theme_dialog, duid, ver)
    {
    }

    public override IEnumerator exec()
    {
        // execute dialog     
        // check if value (value for dialog 
        if (string.IsNullOrEmpty(value))
        {
            Debug.LogWarning("activity.dialog playing null/empty UID ? ignoring");
            Debug.LogWarning("check for localization UIDs in signatures");
        }

        bool token = false;
        // An empty uid is still passed on after the warnings; the coroutine then waits until the
        // dialog manager calls back and sets the token.
        TiniesDialogMgr.Instance.callDialogByUid(value, () => token = true);        
        yield return new WaitUntil(() => token==true);

    }
}


public class ActionFeatureLocked : ActivityAction
{
    public const string feat_lock = "lock";
    /// <summary>
    /// Unlike the dialog action, the feature uid is the action and the fixed "lock" string is the
    /// value.
    /// </summary>
    public ActionFeatureLocked(string fuid, DataActionVerb ver = null) : base(fuid, feat_lock, ver) {}
}
