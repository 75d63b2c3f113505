/*
 * Inventory count request: a location type, three bool switches for staging, incoming and outgoing
 * stock that all default to false, and a list of count records created empty.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonInventoryCountPosting
    {
        public JsonInventoryCountPosting()
        {
            Details = new List<JsonInventoryCount>();
        }

        public string LocationType { get; set; }
        public bool ExcludeStaging { get; set; }
        public bool IncludeIncoming { get; set; }
        public bool IncludeOutgoing { get; set; }
        public List<JsonInventoryCount> Details { get; set; }
    }
}
