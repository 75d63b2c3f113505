/*
 * Paged vendor response on the common envelope. The constructor creates default paging and an
 * empty vendor list.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonVendorResponse : JsonBaseResponse
    {
        public JsonVendorResponse()
        {
            Paging = new JsonPaging();
            Details = new List<JsonVendor>();
        }

        public JsonPaging Paging { get; set; }
        public List<JsonVendor> Details { get; set; }
    }
}
