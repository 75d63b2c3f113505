/*
 * Paged receiving response on the common envelope. The constructor creates default paging and an
 * empty receiving list.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonReceivingResponse : JsonBaseResponse
    {
        public JsonReceivingResponse()
        {
            Paging = new JsonPaging();
            Details = new List<JsonReceiving>();
        }

        public JsonPaging Paging { get; set; }
        public List<JsonReceiving> Details { get; set; }
    }
}
