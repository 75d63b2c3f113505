/*
 * Reply carrying a list of item details with the shared Success, StatusCode and Message fields;
 * Details starts empty.
 */
using System.Collections.Generic;
using System.Net;

namespace JsonDataClass.HHT
{
    public class JsonItemDetailsResponse
    {
        public JsonItemDetailsResponse()
        {
            Details = new List<JsonItemDetail>();
        }

        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
        public List<JsonItemDetail> Details { get; set; }
    }
}
