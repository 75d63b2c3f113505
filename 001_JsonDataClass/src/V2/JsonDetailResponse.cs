/*
 * Response envelope holding a list of JsonDetail lines, created empty by the constructor, plus a
 * success flag, an HTTP status code and a message.
 */
using System.Collections.Generic;
using System.Net;

namespace JsonDataClass.V2
{
    public class JsonDetailResponse
    {
        public JsonDetailResponse()
        {
            Details = new List<JsonDetail>();
        }

        public List<JsonDetail> Details { get; set; }
        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
    }
}
