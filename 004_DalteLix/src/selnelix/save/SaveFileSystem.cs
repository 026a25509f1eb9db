namespace selnelix.save
{
    /// <summary>
    /// Where saves are stored; the last one created is the one in use.
    /// </summary>
    public abstract class SaveFileSystem
    {
        public static SaveFileSystem System { get; private set; }
        public static bool HasSystem => System != null;

        protected SaveFileSystem()
        {
            System = this;
        }

        /// <summary>
        /// Folder of the saves, ending with a separator.
        /// </summary>
        public abstract string GetStoragePath();

        public abstract bool HasPhysicalFile(string path);

        /// <summary>
        /// Reads "name"+"ext" from the storage folder; null when missing or not a save.
        /// </summary>
        public abstract SaveDispatcher DoLoad(string fileName, string ext);

        public abstract bool DoSave(SaveDispatcher save);

        public abstract void DoDelete(string path);
    }
}
