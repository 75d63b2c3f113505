/*
 * Reply with an optional id range; StartId and LastId stay null when unset.
 */
namespace JsonDataClass.Sync
{
    public class JsonBatchRangeResponse
    {
        public int? StartId { get; set; }
        public int? LastId { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
