/*
 * Sales return as read back: a customer code, a customer description marked read-only in the
 * Swagger schema, and detail lines in a list that starts empty. Each detail line holds its own
 * serials.
 */
using System.Collections.Generic;
using Swashbuckle.AspNetCore.Annotations;

namespace JsonDataClass.V3
{
    public class JsonSalesReturn : JsonBaseOrder
    {
        public JsonSalesReturn()
        {
            SalesReturnDetailList = new List<JsonSalesReturnDetail>();
        }

        public string CustomerCode { get; set; }

        [SwaggerSchema(ReadOnly = true)]
        public string CustomerDescription { get; set; }

        public List<JsonSalesReturnDetail> SalesReturnDetailList { get; set; }
    }
}
