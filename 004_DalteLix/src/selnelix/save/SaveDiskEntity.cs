using System;

namespace selnelix.save
{
    /// <summary>
    /// What a save is on disk: a file name (no extension) and its extension in the storage folder.
    /// </summary>
    [Serializable]
    public class SaveDiskEntity
    {
        string fileName;
        string ext;

        public string FileName { get => fileName; set => fileName = value; }
        public string Ext => ext;

        public SaveDiskEntity(string fileName, string ext)
        {
            this.fileName = fileName;
            this.ext = ext;
        }

        public string GetPath()
        {
            return SaveFileSystem.System.GetStoragePath() + fileName + ext;
        }
    }
}
