/*
 * Serial query reply combining one JsonSerialQuery, the serial's transaction history, and its
 * container contents as SKU lines. The constructor creates all three, so none of them start null.
 */
using System.Collections.Generic;
using System.Net;

namespace JsonDataClass.HHT
{
    public class JsonSerialQueryResponse
    {
        public JsonSerialQueryResponse()
        {
            Detail = new JsonSerialQuery();
            TranDetail = new List<JsonSerialTran>();
            ContainerDetail = new List<JsonSKU>();
        }

        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
        public JsonSerialQuery Detail { get; set; }
        public List<JsonSerialTran> TranDetail { get; set; }
        public List<JsonSKU> ContainerDetail { get; set; }
    }
}
