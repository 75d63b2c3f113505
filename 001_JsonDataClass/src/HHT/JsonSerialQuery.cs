/*
 * Flat view of one serial for a query screen: SKU code, description and UOM; bin, zone and
 * warehouse; lifecycle flags; receiving details; remarks, creator and batch.
 */
namespace JsonDataClass.HHT
{
    public class JsonSerialQuery
    {
        /// <summary>
        /// ItemSerialId is an int here, while JsonSerialDetail uses ulong and JsonFilteredSerial
        /// uses long for the same name.
        /// </summary>
        public int ItemSerialId { get; set; }
        public string Serial { get; set; }
        public string EPC { get; set; }
        public string ItemMasterCode { get; set; }
        public string ItemMasterDesc { get; set; }
        public string ItemUomCode { get; set; }
        public bool IsSkuActive { get; set; }
        public string BinCode { get; set; }
        public string ZoneCode { get; set; }
        public string WarehouseCode { get; set; }
        public string WarehouseDesc { get; set; }
        public bool IsActive { get; set; }
        public bool IsReceived { get; set; }
        public bool IsMissing { get; set; }
        public bool IsPicked { get; set; }
        public bool IsIssued { get; set; }
        public bool IsSold { get; set; }
        public bool IsTransferTransit { get; set; }
        public bool IsWriteOff { get; set; }
        public bool IsPallet { get; set; }
        public string ReceivingOrderNo { get; set; }
        /// <summary>
        /// ReceivingDate is a string, so its format is whatever the producer writes, and it is not
        /// parsed here.
        /// </summary>
        public string ReceivingDate { get; set; }
        public string ReceivingRemark { get; set; }
        public string Remark { get; set; }
        public string CreatedBy { get; set; }
        public string Batch { get; set; }
    }
}
