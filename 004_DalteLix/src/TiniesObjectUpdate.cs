/// <summary>
/// TiniesObject that updates every frame (and every physics step) once ready, while CanUpdate
/// allows it.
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

    void FixedUpdate()
    {
        if (CanUpdate())
        {
            updatefixed();
        }
    }

    protected virtual bool CanUpdate() => IsReadyDelayed;

    protected virtual void update()
    {
    }

    protected virtual void updatefixed()
    {
    }
}
