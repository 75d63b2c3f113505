/*
 * Paged response for adjustment types. It inherits reference, success, message and errors from
 * JsonBaseResponse and starts with default paging and an empty list.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonAdjustmentTypeResponse : JsonBaseResponse
    {
        public JsonAdjustmentTypeResponse()
        {
            Paging = new JsonPaging();
            Details = new List<JsonAdjustmentType>();
        }

        public JsonPaging Paging { get; set; }
        public List<JsonAdjustmentType> Details { get; set; }
    }
}
