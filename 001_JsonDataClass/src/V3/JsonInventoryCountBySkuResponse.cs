/*
 * Inventory-count-by-SKU response on the common envelope, with an empty detail list and no paging.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonInventoryCountBySkuResponse : JsonBaseResponse
    {
        public JsonInventoryCountBySkuResponse()
        {
            Details = new List<JsonInventoryCountBySku>();
        }

        public List<JsonInventoryCountBySku> Details { get; set; }
    }
}
