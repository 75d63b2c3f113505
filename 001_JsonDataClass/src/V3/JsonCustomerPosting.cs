/*
 * Request body carrying customer records, started empty, plus a UseDefaultCustomerGroup switch
 * that stays false unless set.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonCustomerPosting
    {
        public JsonCustomerPosting()
        {
            Details = new List<JsonCustomer>();
        }

        public List<JsonCustomer> Details { get; set; }
        public bool UseDefaultCustomerGroup { get; set; } = false;
    }
}
