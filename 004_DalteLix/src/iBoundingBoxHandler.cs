/// <summary>
/// Something that follows the size of a bounding box: told when it changes.
/// </summary>
public interface iBoundingBoxHandler
{
    void onResize();
}
