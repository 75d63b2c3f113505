/*
 * Request body carrying item master records, started empty, plus default item group and default
 * item brand switches that both stay false unless set.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonItemMasterPosting
    {
        public JsonItemMasterPosting()
        {
            Details = new List<JsonItemMaster>();
        }

        public List<JsonItemMaster> Details { get; set; }
        public bool UseDefaultItemGroup { get; set; } = false;
        public bool UseDefaultItemBrand { get; set; } = false;
    }
}
