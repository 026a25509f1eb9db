/// <summary>
/// A crawler told when it enters a stream zone, and again once that zone's miome has arrived.
/// </summary>
public interface iStreamCrawlerMovable : iStreamCrawler
{
    void onStreamPolyEnter(ZopoPolyStream poly);
}
