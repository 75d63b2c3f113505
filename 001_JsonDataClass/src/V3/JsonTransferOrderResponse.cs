/*
 * Paged transfer order response on the common envelope. The constructor creates default paging and
 * an empty order list.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonTransferOrderResponse : JsonBaseResponse
    {
        public JsonTransferOrderResponse()
        {
            Paging = new JsonPaging();
            Details = new List<JsonTransferOrder>();
        }

        public JsonPaging Paging { get; set; }
        public List<JsonTransferOrder> Details { get; set; }
    }
}
