/*
 * Extends JsonPickingDetail with a single PickingOrderId property.
 */
namespace JsonDataClass.V3
{
    public class JsonGetPickingDetail : JsonPickingDetail
    {
        public long PickingOrderId { get; set; }
    }
}
