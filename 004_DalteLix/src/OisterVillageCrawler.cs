/*
 * Marks this object as a stream crawler that always reports crawling. It registers with the stream
 * crawl singleton after delayed setup and unregisters on destroy; nothing is registered when no
 * instance exists.
 */
using DalteLix.Newton;

/// <summary>
/// flag OisterBase to be crawl
/// and actualize TiniesStreamCrawl sub/unsub ( mandatory
/// </summary>

public class OisterVillageCrawler : OisterBase, iStreamCrawler
{
    #region stream crawler implem
    public UnityEngine.MonoBehaviour getCrawlerOwner()
    {
        return this;
    }
    public override bool isCrawling()
    {
        return true;
    }
    #endregion
    protected override void setupDelayed()
    {
        base.setupDelayed();
        TiniesStreamCrawl.instance?.sub( this);
    }
    protected override void onDestroy()
    {
        base.onDestroy();
        TiniesStreamCrawl.instance?.unsub(this);
    }
}
