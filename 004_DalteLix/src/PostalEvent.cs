namespace Postie
{
    /// <summary>
    /// A postcard of a post office seen as an event of its history. Arrivals in the village are
    /// posted as "arr_…".
    /// </summary>
    public class PostalEvent
    {
        const string arrival_prefix = "arr_";

        readonly string uid;

        public PostalEvent(string uid)
        {
            this.uid = uid;
        }

        public bool IsArrivalEvent => uid.StartsWith(arrival_prefix);

        public string getEventRawUID() => uid;
    }
}
