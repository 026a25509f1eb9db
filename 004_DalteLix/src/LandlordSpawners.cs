using UnityEngine;

/// <summary>
/// The places of the village where tinies without a home wait (the homeless camp). Tinies are
/// sent to them in turn.
/// </summary>
public class LandlordSpawners : TiniesObject
{
    public static LandlordSpawners instance;

    [SerializeField]
    Transform[] spawners;
    int next;

    protected override void build()
    {
        base.build();
        instance = this;
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Sends the tiny to that place, or to the next homeless place when none is given.
    /// </summary>
    public void spawnHomeless(BrainCritterTiny tiny, Transform spot)
    {
        if (spot == null)
        {
            if (spawners == null || spawners.Length == 0)
            {
                Debug.LogWarning(getStamp() + " no homeless spawner", this);
                return;
            }
            spot = spawners[next];
            next = (next + 1) % spawners.Length;
        }
        tiny.spawnAt(spot.position);
        tiny.spawnOnGround();
    }
}
