/*
 * Request with a remark and the sales returns to create. Details starts null.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonSalesReturnPosting
    {
        public string Remark { get; set; }
        public List<JsonCreateSalesReturn> Details { get; set; }
    }
}
