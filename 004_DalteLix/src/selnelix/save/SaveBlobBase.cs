using System;

namespace selnelix.save
{
    /// <summary>
    /// Blob keyed by the serial uid of the serializer that created it (or a given uid).
    /// </summary>
    [Serializable]
    public abstract class SaveBlobBase : iSaveBlob
    {
        public string suid;
        [NonSerialized] bool dirty;

        /// <summary>
        /// Set when the blob changed: the active save is then dirty too.
        /// </summary>
        public bool IsDirty
        {
            get => dirty;
            set
            {
                dirty = value;
                if (value) DalteLix.Phyla.SaveMgr.SaveActive?.setDirty("blob:" + suid);
            }
        }

        protected SaveBlobBase(iSaveSerializer serializer)
        {
            suid = serializer?.GetSerialUid();
        }

        protected SaveBlobBase(string suid)
        {
            this.suid = suid;
        }

        public string GetSerialUid() => suid;

        public virtual void reactDeserialization() { }

        public virtual void resetData() { }

        protected virtual string stringify()
        {
            return GetType().Name + "@" + suid;
        }

        /// <summary>
        /// The blob as text (worked out again on each call, whatever refresh says).
        /// </summary>
        public string stringify(bool refresh) => stringify();

        public override string ToString() => stringify();
    }
}
