/// <summary>
/// Something the debug selection panel can describe.
/// </summary>
public interface iDebugSelection
{
    string stringify();
}
