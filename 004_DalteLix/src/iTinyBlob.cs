using selnelix.save;

/// <summary>
/// A blob of the game's save; resetData clears it back to a new game's state.
/// </summary>
public interface iTinyBlob : iSaveBlob
{
    void resetData();
}
