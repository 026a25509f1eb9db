using fwp.industries.facebook;

/// <summary>
/// A piece of something to discover: while there, it is in the facebook group of the trinkets,
/// where a discovery makes the pieces of its signature unpickable.
/// </summary>
public class MeldalinTrinket : MeldalinDiscoverable
{
    protected override void reactMaterialize()
    {
        base.reactMaterialize();
        TinyFacebook.sub(this);
    }
}
