/*
 * Carries a warehouse, bin, order, container text and signature string, together with SKU detail
 * rows and a confirmation flag. Details starts empty.
 */
using System.Collections.Generic;

namespace JsonDataClass.HHT
{
    public class JsonReceivingPosting
    {
        public JsonReceivingPosting()
        {
            Details = new List<JsonSKU>();
        }
        public int WarehouseId { get; set; }
        public int BinId { get; set; }
        public string BinCode { get; set; }
        public ulong OrderId { get; set; }
        public string OrderNo { get; set; }
        /// <summary>
        /// ContainerId is a string here, while JsonSerialRequest.ContainerId is a long.
        /// </summary>
        public string ContainerId { get; set; }
        public string ProofOfDeliverySignature { get; set; }
        public List<JsonSKU> Details { get; set; }
        public bool IsConfirmed { get; set; }
    }
}
