using System;

namespace fwp.industries
{
    /// <summary>
    /// A factory seen without the type of its objects.
    /// </summary>
    public interface IFactory
    {
        /// <summary>
        /// A live object of this uid, or null.
        /// </summary>
        iFactoryObject browse(string uid);

        /// <summary>
        /// Takes out an object of this uid and hands it to onNewElmt.
        /// </summary>
        void extractAsync(string uid, Action<iFactoryObject> onNewElmt);
    }
}
