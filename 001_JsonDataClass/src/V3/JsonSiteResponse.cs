/*
 * Paged site response on the common envelope. The constructor creates default paging and an empty
 * site list.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonSiteResponse : JsonBaseResponse
    {
        public JsonSiteResponse()
        {
            Paging = new JsonPaging();
            Details = new List<JsonSite>();
        }

        public JsonPaging Paging { get; set; }
        public List<JsonSite> Details { get; set; }
    }
}
