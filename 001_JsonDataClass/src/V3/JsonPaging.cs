/*
 * Cursor paging state. Limit has only a getter with no constructor, so it is fixed at 100.
 */
namespace JsonDataClass.V3
{
    public class JsonPaging
    {
        public ulong Cursor { get; set; }

        public ulong NextCursor { get; set; }

        public bool HasMore { get; set; }
        
        public uint Limit { get; } = 100;
    }
}
