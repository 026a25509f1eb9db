using selnelix.save;

/// <summary>
/// A game object that keeps its state in the save: it creates its own kind of blob.
/// </summary>
public interface iTiniesSavable : iSaveSerializer
{
    iTinyBlob createBlob();
}
