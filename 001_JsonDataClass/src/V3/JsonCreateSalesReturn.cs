/*
 * A sales return as submitted for creation: base order fields, a customer code and description,
 * and a flat list of return serials that the constructor creates empty.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonCreateSalesReturn : JsonBaseOrder
    {
        public JsonCreateSalesReturn()
        {
            SalesReturnSerialList = new List<JsonSalesReturnSerial>();
        }

        public string CustomerCode { get; set; }
        public string CustomerDescription { get; set; }

        public List<JsonSalesReturnSerial> SalesReturnSerialList { get; set; }
    }
}
