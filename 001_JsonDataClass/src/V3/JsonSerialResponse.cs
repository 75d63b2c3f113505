/*
 * Serial response on the common envelope, with an empty serial list and no paging.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonSerialResponse : JsonBaseResponse
    {
        public JsonSerialResponse()
        {
            Details = new List<JsonSerial>();
        }

        public List<JsonSerial> Details { get; set; }
    }
}
