/*
 * Sales order request with an Action string, an AutoCreatePicking flag defaulting to false, and an
 * order list that starts empty.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonSalesOrderPosting
    {
        public JsonSalesOrderPosting()
        {
            Details = new List<JsonSalesOrder>();
        }
        public string Action { get; set; }
        public bool AutoCreatePicking { get; set; }
        public List<JsonSalesOrder> Details { get; set; }
    }
}
