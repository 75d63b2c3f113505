/*
 * Queued posting with a name, path, method, TimeoutMilli and user id; its Data payload is kept as
 * one string.
 */
namespace JsonDataClass.HHT
{
    public class JsonQueueApiPosting
    {
        public string PostingName { get; set; }
        public string PostingPath { get; set; }
        public string PostingMethod { get; set; }
        public int TimeoutMilli { get; set; }
        public string Data { get; set; }
        public int UserId { get; set; }

        public JsonQueueApiPosting() { }
    }
}
