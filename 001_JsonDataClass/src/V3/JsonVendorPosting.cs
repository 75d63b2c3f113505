/*
 * Request body wrapping a list of vendor records, which the constructor starts empty.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonVendorPosting
    {
        public JsonVendorPosting()
        {
            Details = new List<JsonVendor>();
        }

        public List<JsonVendor> Details { get; set; }
    }
}
