/*
 * Reply giving a user's test and production instance strings with the shared Success, StatusCode
 * and Message fields.
 */
using System.Net;

namespace JsonDataClass.HHT
{
    public class JsonUserInstanceResponse
    {
        public string TestInstance { get; set; }
        public string ProdInstance { get; set; }
        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
    }
}
