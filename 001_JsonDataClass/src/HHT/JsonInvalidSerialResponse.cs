/*
 * Reply wrapping one JsonInvalidSerial; Serial is never initialized, so it is null unless set.
 */
using System.Net;

namespace JsonDataClass.HHT
{
    public class JsonInvalidSerialResponse
    {
        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
        public JsonInvalidSerial Serial { get; set; }
    }
}
