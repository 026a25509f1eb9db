/// <summary>
/// What crosses the zone portals (a critter of the world).
/// </summary>
public interface iZoneCrosser
{
}
