/*
 * Request body carrying site records, started empty, plus default entity and default region
 * switches that both stay false unless set.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonSitePosting
    {
        public JsonSitePosting()
        {
            Details = new List<JsonSite>();
        }

        public List<JsonSite> Details { get; set; }
        public bool UseDefaultEntity { get; set; } = false;
        public bool UseDefaultRegion { get; set; } = false;
    }
}
