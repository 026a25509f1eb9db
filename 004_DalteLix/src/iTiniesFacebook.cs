using fwp.industries.facebook;

/// <summary>
/// A game presence in the facebook: it leaves every group when it dematerializes.
/// </summary>
public interface iTiniesFacebook : IFacebook
{
}
