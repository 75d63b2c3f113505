/*
 * Extends JsonPickingSerial with a single PickingDetailId property.
 */
namespace JsonDataClass.V3
{
    public class JsonGetPickingSerial : JsonPickingSerial
    {
        public long PickingDetailId { get; set; }
    }
}
