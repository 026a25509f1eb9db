using DalteLix.Map;

/// <summary>
/// A pivot of the map that leads somewhere: its visual is updated each time the map opens.
/// </summary>
public abstract class PivotsData : TiniesObject
{
    public abstract bool isDisabled();

    public abstract bool hasTarget();

    public abstract bool isUnlocked();

    protected override void setupInternal()
    {
        base.setupInternal();
        Map.instance.opening += updateVisual;
    }

    protected override void onDestroy()
    {
        base.onDestroy();
        if (Map.instance != null)
        {
            Map.instance.opening -= updateVisual;
        }
    }

    protected virtual void updateVisual()
    {
    }
}
