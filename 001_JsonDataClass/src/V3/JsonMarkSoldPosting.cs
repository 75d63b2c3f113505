/*
 * A site code plus a serial list. There is no constructor, so Details starts null.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonMarkSoldPosting
    {
        public string SiteCode { get; set; }
        public List<JsonSerial> Details { get; set; }
    }
}
