/*
 * Extends JsonTransferDetail with a single TransferOrderId property.
 */
namespace JsonDataClass.V3
{
    public class JsonGetTransferDetail : JsonTransferDetail
    {
        public long TransferOrderId { get; set; }
    }
}
