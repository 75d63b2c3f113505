/*
 * Reply listing SKU query results with the shared Success, StatusCode and Message fields; Details
 * starts empty.
 */
using System.Collections.Generic;
using System.Net;

namespace JsonDataClass.HHT
{
    public class JsonSkuListQueryResponse
    {
        public JsonSkuListQueryResponse()
        {
            Details = new List<JsonSkuQuery>();
        }

        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
        public List<JsonSkuQuery> Details { get; set; }
    }
}
