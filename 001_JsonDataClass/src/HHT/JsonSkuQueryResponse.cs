/*
 * SKU query reply holding either a single Detail or a DetailList. The constructor creates both, so
 * an unset Detail is blank rather than null.
 */
using System.Collections.Generic;
using System.Net;

namespace JsonDataClass.HHT
{
    public class JsonSkuQueryResponse
    {
        public JsonSkuQueryResponse()
        {
            Detail = new JsonSkuQuery();
            DetailList = new List<JsonSkuQuery>();
        }

        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
        public JsonSkuQuery Detail { get; set; }
        public List<JsonSkuQuery> DetailList { get; set; }
    }
}
