/*
 * One error entry. Index is unsigned, matching the counter that SetRepeatedErrorMsg assigns.
 */
namespace JsonDataClass.V3
{
    public class JsonError
    {
        public uint Index { get; set; }
        public string Message { get; set; }
    }
}
