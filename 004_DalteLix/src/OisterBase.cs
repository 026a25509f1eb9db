/// <summary>
/// Base of the objects of the world that tinies deal with (buildables, touchables, ornaments…):
/// miome objects found by their serial uid, updated each frame while there (oisterUpdate).
/// </summary>
public class OisterBase : TiniesMiomeObject
{
    protected override void update()
    {
        base.update();
        oisterUpdate();
    }

    protected virtual void oisterUpdate()
    {
    }

    /// <summary>
    /// Crawls through the streamed miomes now (those that stream crawlers say so).
    /// </summary>
    public virtual bool isCrawling() => false;
}
