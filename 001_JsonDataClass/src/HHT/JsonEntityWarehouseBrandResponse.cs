/*
 * Reply listing warehouse-to-brand mappings with the shared Success, StatusCode and Message
 * fields. The constructor creates the list empty.
 */
using System.Collections.Generic;
using System.Net;

namespace JsonDataClass.HHT
{
    public class JsonEntityWarehouseBrandResponse
    {
        public JsonEntityWarehouseBrandResponse()
        {
            WarehouseBrandMapList = new List<JsonWarehouseBrandMap>();
        }

        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
        public List<JsonWarehouseBrandMap> WarehouseBrandMapList { get; set; }
    }
}
