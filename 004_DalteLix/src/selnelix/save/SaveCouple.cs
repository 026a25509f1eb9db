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

        public SaveCouple(string uid, iSaveBlob blob)
        {
            this.uid = uid;
            IBlob = blob;
        }

        public override string ToString() => uid + " = " + IBlob;
    }
}
