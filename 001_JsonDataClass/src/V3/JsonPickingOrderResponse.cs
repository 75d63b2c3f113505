/*
 * Paged picking-order response on the common envelope. The constructor creates default paging and
 * an empty order list.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonPickingOrderResponse : JsonBaseResponse
    {
        public JsonPickingOrderResponse()
        {
            Paging = new JsonPaging();
            Details = new List<JsonPickingOrder>();
        }

        public JsonPaging Paging { get; set; }
        public List<JsonPickingOrder> Details { get; set; }
    }
}
