/// <summary>
/// Something that moves through the streamed miomes and makes them stream around it.
/// </summary>
public interface iStreamCrawler
{
}
