/*
 * Paged item master response on the common envelope. The constructor creates default paging and an
 * empty item list.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonItemMasterResponse : JsonBaseResponse
    {
        public JsonItemMasterResponse()
        {
            Paging = new JsonPaging();
            Details = new List<JsonItemMaster>();
        }

        public JsonPaging Paging { get; set; }
        public List<JsonItemMaster> Details { get; set; }
    }
}
