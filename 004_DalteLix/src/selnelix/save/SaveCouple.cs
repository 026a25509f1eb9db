using System;

namespace selnelix.save
{
    /// <summary>
    /// One entry of a save: a serial uid and the blob stored under it.
    /// </summary>
    [Serializable]
    public class SaveCouple
    {
        public string uid;
        public iSaveBlob IBlob;

        /// <summary>
        /// The live object that gives this blob, when one is registered.
        /// </summary>
        [NonSerialized] public iSaveSerializer ISerializer;

        public bool HasSerializerInstance => ISerializer != null;

        public SaveCouple(string uid, iSaveBlob blob)
        {
            this.uid = uid;
            IBlob = blob;
        }

        public override string ToString() => uid + " = " + IBlob;
    }
}
