/*
 * Request body wrapping a list of serials, which the constructor starts empty.
 */
using System.Collections.Generic;

namespace JsonDataClass.V2
{
    public class JsonSerialPosting
    {
        public JsonSerialPosting()
        {
            Serials = new List<JsonSerial>();
        }
        public List<JsonSerial> Serials { get; set; }
    }
}
