/*
 * Holds an event subscription request as plain string fields plus an array of event type names.
 */
namespace IxnoTec.Core.Models
{
    public class NedapEventSubscribe
    {
        public string request { get; set; }
        public string token { get; set; }
        public string[] event_types { get; set; }
        public string reference { get; set; }
        public string include_events_since { get; set; }
    }
}
