/*
 * Bin lookup reply with Success, StatusCode, Message, the bins found and whether the SKU exists.
 * Bins starts as an empty list.
 */
using System.Collections.Generic;
using System.Net;

namespace JsonDataClass.HHT
{
    public class JsonBinResponse
    {
        public JsonBinResponse()
        {
            Bins = new List<JsonBin>();
        }

        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
        public List<JsonBin> Bins { get; set; }
        public bool IsSkuExist { get; set; }
    }
}
