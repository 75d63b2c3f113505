/*
 * Extends JsonSalesReturnSerial with a single SalesReturnDetailId property.
 */
namespace JsonDataClass.V3
{
    public class JsonGetSalesReturnSerial : JsonSalesReturnSerial
    {
        public long SalesReturnDetailId { get; set; }
    }
}
