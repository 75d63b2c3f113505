/*
 * Transfer order request with an Action string, an AutoCreatePicking flag defaulting to false, and
 * an order list that the constructor creates empty.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonTransferOrderPosting
    {
        public JsonTransferOrderPosting()
        {
            Details = new List<JsonTransferOrder>();
        }

        public string Action { get; set; }
        public bool AutoCreatePicking { get; set; }
        public List<JsonTransferOrder> Details { get; set; }
    }
}
