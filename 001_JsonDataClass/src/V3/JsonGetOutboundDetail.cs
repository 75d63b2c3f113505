/*
 * Extends JsonOutboundDetail with a single SalesOrderId property.
 */
namespace JsonDataClass.V3
{
    public class JsonGetOutboundDetail : JsonOutboundDetail
    {
        public long SalesOrderId { get; set; }
    }
}
