/*
 * Paged customer response on the common envelope. The constructor creates default paging and an
 * empty customer list.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonCustomerResponse : JsonBaseResponse
    {
        public JsonCustomerResponse()
        {
            Paging = new JsonPaging();
            Details = new List<JsonCustomer>();
        }

        public JsonPaging Paging { get; set; }
        public List<JsonCustomer> Details { get; set; }
    }
}
