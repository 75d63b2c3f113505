/*
 * Paged delivery-order response on the common envelope, starting with default paging and an empty
 * order list.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonDeliveryOrderResponse : JsonBaseResponse
    {
        public JsonDeliveryOrderResponse()
        {
            Paging = new JsonPaging();
            Details = new List<JsonDeliveryOrder>();
        }

        public JsonPaging Paging { get; set; }
        public List<JsonDeliveryOrder> Details { get; set; }
    }
}
