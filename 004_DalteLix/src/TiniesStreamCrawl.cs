using System.Collections.Generic;
using DalteLix.Singleton;

/// <summary>
/// The crawlers going through the streamed miomes of the game scene (none in the menus).
/// </summary>
public class TiniesStreamCrawl : SingletonMono<TiniesStreamCrawl>
{
    private readonly List<iStreamCrawler> crawlers = new List<iStreamCrawler>();

    public void sub(iStreamCrawler crawler)
    {
        if (!crawlers.Contains(crawler))
        {
            crawlers.Add(crawler);
        }
    }

    public void unsub(iStreamCrawler crawler)
    {
        crawlers.Remove(crawler);
    }
}
