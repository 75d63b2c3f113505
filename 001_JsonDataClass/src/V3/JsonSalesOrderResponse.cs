/*
 * Paged sales order response on the common envelope. The constructor creates default paging and an
 * empty order list.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonSalesOrderResponse : JsonBaseResponse
    {
        public JsonSalesOrderResponse()
        {
            Paging = new JsonPaging();
            Details = new List<JsonSalesOrder>();
        }

        public JsonPaging Paging { get; set; }
        public List<JsonSalesOrder> Details { get; set; }
    }
}
