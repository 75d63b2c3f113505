/*
 * Reply listing dispose reasons alongside the shared Success, StatusCode and Message fields; the
 * list starts empty.
 */
using System.Collections.Generic;
using System.Net;

namespace JsonDataClass.HHT
{
    public class JsonDisposeReasonResponse
    {
        public JsonDisposeReasonResponse()
        {
            DisposeReasonList = new List<JsonDisposeReason>();
        }

        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
        public List<JsonDisposeReason> DisposeReasonList { get; set; }
    }
}
