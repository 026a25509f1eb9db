using System.Collections.Generic;
using DalteLix.Singleton;
using UnityEngine;

/// <summary>
/// The crawlers going through the streamed miomes of the game scene (none in the menus). A crawler
/// subscribed enters the stream zones under it; each frame the zones pass their crawlers on to
/// their neighbours and stream or unstream their miome.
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
        foreach (var poly in FindObjectsByType<ZopoPolyStream>(FindObjectsSortMode.None))
        {
            poly.solvePolyGroupOverlap(crawlers);
        }
    }

    public void unsub(iStreamCrawler crawler)
    {
        crawlers.Remove(crawler);
        foreach (var poly in FindObjectsByType<ZopoPolyStream>(FindObjectsSortMode.None))
        {
            poly.unsub(crawler);
        }
    }

    public bool isActiveCrawler(iStreamCrawler crawler) => crawlers.Contains(crawler);

    /// <summary>
    /// The stream zone the crawler is in, null when none.
    /// </summary>
    public ZopoPolyStream GetCrawlingPoly(iStreamCrawler crawler)
    {
        foreach (var poly in FindObjectsByType<ZopoPolyStream>(FindObjectsSortMode.None))
        {
            if (poly.contains(crawler)) return poly;
        }
        return null;
    }

    void Update()
    {
        foreach (var poly in FindObjectsByType<ZopoPolyStream>(FindObjectsSortMode.None))
        {
            poly.updateDelayed();
            poly.updateStream();
        }
    }
}
