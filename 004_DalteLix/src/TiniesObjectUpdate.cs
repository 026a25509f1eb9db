/// <summary>
/// TiniesObject that updates every frame once ready, while CanUpdate allows it.
/// </summary>
public abstract class TiniesObjectUpdate : TiniesObject
{
    void Update()
    {
        if (CanUpdate())
        {
            update();
        }
    }

    protected virtual bool CanUpdate() => IsReadyDelayed;

    protected virtual void update()
    {
    }
}
