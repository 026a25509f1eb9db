/// <summary>
/// A UI object: built on Awake (uiCreate), shown and hidden by activating its object. A masked
/// object stays hidden when shown.
/// </summary>
public abstract class TinyObjectUi : TiniesObject
{
    protected override void build()
    {
        base.build();
        uiCreate();
    }

    protected virtual void uiCreate()
    {
    }

    public virtual bool isMasked() => false;

    public bool isVisible() => gameObject.activeSelf;

    public void show() => applyVisiblity(!isMasked());

    public void hide() => applyVisiblity(false);

    protected virtual void applyVisiblity(bool visible)
    {
        gameObject.SetActive(visible);
    }
}
