/*
 * Response carrying one serial. There is no constructor, so SerialNo starts null.
 */
namespace JsonDataClass.V2
{
    public class JsonSingleSerialResponse
    {
        public JsonSerial SerialNo { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
