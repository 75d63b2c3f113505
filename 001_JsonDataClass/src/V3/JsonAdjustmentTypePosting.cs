/*
 * Request body carrying a list of adjustment-type records, which the constructor creates empty.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonAdjustmentTypePosting
    {
        public JsonAdjustmentTypePosting()
        {
            Details = new List<JsonAdjustmentType>();
        }

        public List<JsonAdjustmentType> Details { get; set; }
    }
}
