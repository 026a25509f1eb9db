using UnityEngine;

namespace DalteLix.Kappa
{
    /// <summary>
    /// Capacity of a tiny: crawls the streamed miomes (the zones under it stream) while it is
    /// active with its tiny.
    /// </summary>
    public class KappaCrawlerProxy : MonoBehaviour, iStreamCrawler
    {
        public MonoBehaviour getCrawlerOwner() => this;

        public bool isCrawling() => isActiveAndEnabled;

        private void Start()
        {
            TiniesStreamCrawl.instance?.sub(this);
        }

        private void OnDestroy()
        {
            TiniesStreamCrawl.instance?.unsub(this);
        }
    }
}
