/*
 * Sales return line extending the base detail with a list of its serials. The list is created
 * empty and is marked read-only in the Swagger schema.
 */
using System.Collections.Generic;
using Swashbuckle.AspNetCore.Annotations;

namespace JsonDataClass.V3
{
    public class JsonSalesReturnDetail : JsonBaseOrderDetail
    {
        public JsonSalesReturnDetail()
        {
            SalesReturnSerialList = new List<JsonSalesReturnSerial>();
        }

        [SwaggerSchema(ReadOnly = true)]
        public List<JsonSalesReturnSerial> SalesReturnSerialList { get; set; }
    }
}
