namespace fwp.industries.facebook
{
    /// <summary>
    /// An object that subscribes itself to the facebook, where others find it by type.
    /// </summary>
    public interface IFacebook
    {
    }
}
