namespace selnelix.save
{
    /// <summary>
    /// A live object whose state goes into the save as one blob under its serial uid.
    /// </summary>
    public interface iSaveSerializer
    {
        string GetSerialUid();

        /// <summary>
        /// Writes the object's state into its blob and returns it.
        /// </summary>
        iSaveBlob serialize();

        /// <summary>
        /// Applies a blob read from the save (null when the save holds none yet).
        /// </summary>
        void deserialize(iSaveBlob blob);
    }
}
