/*
 * Paged sales return response on the common envelope. The constructor creates default paging and
 * an empty return list.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonSalesReturnResponse : JsonBaseResponse
    {
        public JsonSalesReturnResponse()
        {
            Paging = new JsonPaging();
            Details = new List<JsonSalesReturn>();
        }

        public JsonPaging Paging { get; set; }
        public List<JsonSalesReturn> Details { get; set; }
    }
}
