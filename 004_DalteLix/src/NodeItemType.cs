/// <summary>
/// Kind of item a construction nav node holds.
/// </summary>
public enum NodeItemType
{
    building,
    platform,
}
