/*
 * Reply listing orders with the shared Success, StatusCode and Message fields; Orders starts as an
 * empty list.
 */
using System.Collections.Generic;
using System.Net;

namespace JsonDataClass.HHT
{
    public class JsonOrdersResponse
    {
        public JsonOrdersResponse()
        {
            Orders = new List<JsonOrder>();
        }

        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
        public List<JsonOrder> Orders { get; set; }
    }
}
