/// <summary>
/// Something the zones of the world track when it goes through them.
/// </summary>
public interface iZoneCrosser
{
}
