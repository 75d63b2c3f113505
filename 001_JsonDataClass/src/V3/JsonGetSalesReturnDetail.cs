/*
 * Extends JsonSalesReturnDetail with a single SalesReturnOrderId property.
 */
namespace JsonDataClass.V3
{
    public class JsonGetSalesReturnDetail : JsonSalesReturnDetail
    {
        public long SalesReturnOrderId { get; set; }
    }
}
