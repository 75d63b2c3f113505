/*
 * Extends JsonBaseOrderDetail with a single DeliveryOrderId property.
 */
namespace JsonDataClass.V3
{
    public class JsonGetDeliveryOrderDetail : JsonBaseOrderDetail
    {
        public long DeliveryOrderId { get; set; }
    }
}
