/*
 * Request body wrapping a list of serials, which the constructor starts empty.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonSerialPosting
    {
        public JsonSerialPosting()
        {
            Details = new List<JsonSerial>();
        }

        public List<JsonSerial> Details { get; set; }
    }
}
