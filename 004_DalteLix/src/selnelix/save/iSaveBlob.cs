namespace selnelix.save
{
    /// <summary>
    /// A piece of data held by a save, found again by its serial uid.
    /// </summary>
    public interface iSaveBlob
    {
        string GetSerialUid();

        /// <summary>
        /// Called once the save holding it was read from disk.
        /// </summary>
        void reactDeserialization();
    }
}
