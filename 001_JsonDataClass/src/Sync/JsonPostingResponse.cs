/*
 * Minimal reply carrying only a success flag and a message.
 */
namespace JsonDataClass.Sync
{
    public class JsonPostingResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
