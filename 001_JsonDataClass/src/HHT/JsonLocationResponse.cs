/*
 * Reply listing locations with the shared Success, StatusCode and Message fields; the constructor
 * makes Locations an empty list.
 */
using System.Collections.Generic;
using System.Net;

namespace JsonDataClass.HHT
{
    public class JsonLocationResponse
    {
        public JsonLocationResponse()
        {
            Locations = new List<JsonLocation>();
        }

        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
        public List<JsonLocation> Locations { get; set; }
    }
}
