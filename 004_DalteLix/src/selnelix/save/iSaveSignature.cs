namespace selnelix.save
{
    /// <summary>
    /// Marks a serializer whose serial uid comes from its signature, so the same uid is found
    /// again in every session.
    /// </summary>
    public interface iSaveSignature
    {
    }
}
