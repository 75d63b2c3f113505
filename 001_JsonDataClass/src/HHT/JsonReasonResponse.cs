/*
 * Reply listing reasons with the shared Success, StatusCode and Message fields; ReasonList starts
 * as an empty list.
 */
using System.Collections.Generic;
using System.Net;

namespace JsonDataClass.HHT
{
    public class JsonReasonResponse
    {
        public JsonReasonResponse()
        {
            ReasonList = new List<JsonReason>();
        }

        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
        public List<JsonReason> ReasonList { get; set; }
    }
}
