/*
 * Reply carrying separate int lists of brand ids and warehouse ids, both created empty. This type
 * does not pair the two lists entry by entry.
 */
using System.Collections.Generic;
using System.Net;

namespace JsonDataClass.HHT
{
    public class JsonWarehouseBrandResponse
    {
        public JsonWarehouseBrandResponse()
        {
            BrandIdList = new List<int>();
            WarehouseIdList = new List<int>();
        }

        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
        public List<int> BrandIdList { get; set; }
        public List<int> WarehouseIdList { get; set; }
    }
}
