/*
 * Counts down a lifetime for its owner brain and dematerializes the owner when the time runs out.
 * The countdown only advances while the owner is materialized and not selected. Whenever that
 * stops holding, the coroutine waits until it holds again and then restarts from the full time.
 */
using System.Collections;
using UnityEngine;

public class EphemeralObject
{
    private BrainBase owner;

    private float ephemeralTime;
    private Coroutine thread;

    public bool isRunning() => thread != null && ephemeralTime > 0f;

    private float ephTimeTarget = -1;

    public EphemeralObject(BrainBase owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// A second call replaces the target time and restarts the coroutine from scratch.
    /// </summary>
    public void flagEphemeral(float time)
    {
        ephTimeTarget = time;
        resetTimer();
        if (thread != null) owner.StopCoroutine(thread);
        thread = owner.StartCoroutine(ephRecyclingRoute());
    }

    public void resetTimer()
    {
        ephemeralTime = ephTimeTarget;
        log($"reset.timer");
    }

    public string stringify() =>
        thread == null ? "off"
        : ephemeralTime.ToString();

    public void stop()
    {
        ephemeralTime = 0;
        if (thread != null) owner.StopCoroutine(thread);
        thread = null;
    }

    bool isCooling() => owner.isMaterialized() && !owner.isSelected();

    IEnumerator ephRecyclingRoute()
    {
        log("started @time ? " + ephemeralTime);
        resetTimer();
        while (ephemeralTime > 0)
        {
            if (!isCooling())
            {
                Debug.Log("stopped cooling");
                // Example: with 5 seconds set, selecting the owner after 3 seconds and later
                // releasing it puts the timer back at 5, not 2.
                while (!isCooling())
                {
                    yield return null;
                }
                resetTimer();
            }

            var nextEphemeral = ephemeralTime - Time.deltaTime;
            if (ephemeralTime > 1 && nextEphemeral < 1)
            {
                Debug.Log(owner.name + " cooling@ -1sec");
            }
            ephemeralTime = nextEphemeral;
            yield return null; 
        }
        log("<color=orange>timeout</color>");
        // Skipped when the owner is already dematerialized at timeout.
        if (owner.isMaterialized())
        {
            log(owner.name + "demat");
            owner.dematerialize();
        }
    }

    void log(string msg)
    {
        Debug.Log(owner.name + ".eph :    " + msg, owner);
    } 
}
