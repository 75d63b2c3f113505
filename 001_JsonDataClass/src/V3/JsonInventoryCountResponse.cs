/*
 * Inventory count response on the common envelope, with an empty detail list and no paging.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonInventoryCountResponse : JsonBaseResponse
    {
        public JsonInventoryCountResponse()
        {
            Details = new List<JsonInventoryCount>();
        }

        public List<JsonInventoryCount> Details { get; set; }
    }
}
