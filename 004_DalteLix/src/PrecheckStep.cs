using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Lifecycle order: pending until run, running during exec, then one verdict.
/// </summary>
public enum PrecheckStatus
{
    pending,
    running,
    passed,
    ///<summary>suspicious only : game can still run (specs under recommended : slow, not broken)</summary>
    warning,
    failed
}

/// <summary>
/// one diagnostic step of the startup precheck :
/// - synchronous: override exec with a one frame coroutine
/// - async     : override exec, yield between checks
/// - status set inside exec : pass / warn / fail ; inconclusive check stays a pass (never warn on guesswork)
/// - an exception raised by a step is caught and logged, the chain goes on and the step fails
/// - EVERY step is fatal when blocking : any failure raises the debug screen with the report
/// - a failing NON blocking step surfaces as a warning in the report while the game boots normally
/// - a step still running without a verdict past its timeout is a failure (one step can't hang boot forever)
/// - duration logged per step
/// </summary>
public abstract class PrecheckStep : MonoBehaviour
{
    [SerializeField,Tooltip("display name, type name if empty")]
    private string label;
    [SerializeField,Tooltip("seconds, fail if exceeded")]
    private float timeout = 10f;
    [SerializeField,Tooltip("failure shows debug screen ; false : failure is only a warning in logs")]
    protected bool blocking = true;

    
    /// <summary>override me, use yield only for async steps</summary>
    protected abstract IEnumerator exec();

    public string Label => !string.IsNullOrEmpty(label) ? label : this.GetType().Name;
    public PrecheckStatus Status { get; private set; } = PrecheckStatus.pending;
    public string Details { get; private set; } = string.Empty;
    public float Duration { get; private set; }
    /// <summary>
    /// Only failed counts; fail on a non-blocking step stores a warning instead.
    /// </summary>
    public bool IsFailure => Status == PrecheckStatus.failed;
    
    protected void pass(string details = null)
    {
        setResult(PrecheckStatus.passed, details);
    }
   
    protected void warn(string details)
    {
        setResult(PrecheckStatus.warning, details);
    }
        
    protected void fail(string details)
    {
        //every step is fatal when blocking : a failure raises the debug screen
        setResult(blocking?PrecheckStatus.failed:PrecheckStatus.warning, details);
    }
    
    /// <summary>
    /// Empty details keep the previous text, so a bare pass() after a detailed verdict doesn't
    /// erase it.
    /// </summary>
    private void setResult(PrecheckStatus status, string details)
    {
        Status = status;
        if (!string.IsNullOrEmpty(details))
        {
            Details = details;
        }
    }
    
    /// <summary>
    /// runs exec under timeout control then falls back to pass if the step left it running
    /// </summary>
    public IEnumerator run()
    {
        // Reset on every run, so a rerun starts without the last verdict.
        Status = PrecheckStatus.running;
        Details = string.Empty;
        float start = Time.realtimeSinceStartup;

        IEnumerator routine = null;
        try
        {
            // Catches only throws from a non-iterator exec; an iterator's body first runs at
            // MoveNext below.
            routine = exec();
        }
        catch (Exception e)
        {
            onException(e);
        }

        // The loop stops on the first verdict, so code after pass, warn or fail runs only up to
        // the next yield.
        while (routine != null && Status == PrecheckStatus.running)
        {
            bool hasNext;
            try
            {
                hasNext = routine.MoveNext();
            }
            catch (Exception e)
            {
                onException(e);
                break;
            }
            if (!hasNext)
            {
                break;
            }
            // The timeout is checked between yields only; work inside one MoveNext is never
            // interrupted.
            if (Time.realtimeSinceStartup - start > timeout)
            {
                fail("timeout after "+timeout+"s");
                break;
            }
            // Forwards the step's own yield values, such as null or WaitUntil, to the caller's
            // coroutine.
            yield return routine.Current;
        }

        // If exec ended without a verdict, the step counts as a pass.
        if (Status == PrecheckStatus.running)
        {
            pass();
        }
        
        // For example, a step taking 0.0123 s logs as "(12ms)".
        Duration = Time.realtimeSinceStartup - start;
        
        //every verdict logged with its duration
        string verdict = "precheck> <b>"+StatusTag+"</b> "+Label+" ("+Mathf.RoundToInt(Duration*1000)+"ms)";
        if (!string.IsNullOrEmpty(Details))
        {
            verdict += " : "+Details;
        }
        switch (Status)
        {
            case PrecheckStatus.failed:
                Debug.LogError(verdict);
                break;
            case PrecheckStatus.warning:
                Debug.LogWarning(verdict);
                break;
            default:
                Debug.Log(verdict);
                break;
        }
    }
    
    /// <summary>
    /// Routes the exception into the verdict, so it reaches the report and respects blocking.
    /// </summary>
    private void onException(Exception e)
    {
        //in the report too, not only in the log
        Debug.LogException(e);
        fail("exception : "+e.GetType().Name+" : "+e.Message);
    }
    
    /// <summary>
    /// Rich-text tag of the form "&lt;color=#RRGGBB&gt;[failed]&lt;/color&gt;"; the plain ToString
    /// omits the color.
    /// </summary>
    public string StatusTag => "<color=#"+ColorUtility.ToHtmlStringRGB(getColor(Status))+">["+Status+"]</color>";
    
    public static Color getColor(PrecheckStatus status)
    {
        switch (status)
        {
            case PrecheckStatus.failed:
                return new Color(1.00f, 0.35f, 0.35f);
            case PrecheckStatus.warning:
                return new Color(1.00f, 0.80f, 0.30f);
            case PrecheckStatus.passed:
                return new Color(0.50f, 0.90f, 0.50f);
            default:
                return Color.gray;
        }
    }
    
    /// <summary>
    /// Plain line used by the log report and the clipboard.
    /// </summary>
    public override string ToString()
    {
        return "["+Status+"] "+Label+(string.IsNullOrEmpty(Details)?string.Empty:" : "+Details);
    }
}
