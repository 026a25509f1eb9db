using UnityEngine;

/// <summary>
/// Something that moves through the streamed miomes and makes them stream around it: the zones
/// follow its pivot while it crawls.
/// </summary>
public interface iStreamCrawler
{
    MonoBehaviour getCrawlerOwner();

    bool isCrawling();

    Transform getCrawlerPivot() => getCrawlerOwner().transform;
}
