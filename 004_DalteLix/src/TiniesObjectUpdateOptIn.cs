using UnityEngine;

/// <summary>
/// TiniesObject that updates only once opted in: optiUpdate runs every `frequency` frames
/// (1: every frame) until opted out.
/// </summary>
public abstract class TiniesObjectUpdateOptIn : TiniesObject
{
    bool optIn;
    uint frequency = 1;
    uint frames;

    public bool IsOptInUpdate => optIn;

    protected void optin_update(uint frequency = 1)
    {
        optIn = true;
        this.frequency = frequency < 1 ? 1 : frequency;
        frames = 0;
    }

    protected void optout_update()
    {
        optIn = false;
    }

    /// <summary>
    /// The time between two optiUpdate at that frequency.
    /// </summary>
    protected static float freqToTime(uint frequency) => frequency * Time.deltaTime;

    protected float freqToTime() => freqToTime(frequency);

    void Update()
    {
        if (!optIn || ++frames < frequency)
        {
            return;
        }
        frames = 0;
        optiUpdate();
    }

    protected virtual void optiUpdate()
    {
    }
}
