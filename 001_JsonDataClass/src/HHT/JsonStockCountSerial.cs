/*
 * One serial seen in a stock count, with ids and codes for its parent, entity, warehouse, zone,
 * bin, item master, brand and UOM. It also holds a quantity and flags for misplaced, unexpected,
 * wrong container and RFID.
 */
namespace JsonDataClass.HHT
{
    public class JsonStockCountSerial
    {
        public long ItemSerialId { get; set; }
        public string Serial { get; set; }
        public string EPC { get; set; }
        /// <summary>
        /// ParentSerialId is nullable, so a serial with no parent holds null rather than zero.
        /// </summary>
        public long? ParentSerialId { get; set; }
        public string ParentSerial { get; set; }
        public int EntityId { get; set; }
        public string EntityCode { get; set; }
        public int WarehouseId { get; set; }
        public string WarehouseCode { get; set; }
        public int ZoneId { get; set; }
        public string ZoneCode { get; set; }
        public int BinId { get; set; }
        public string BinCode { get; set; }
        public int ItemMasterId { get; set; }
        public string ItemMasterCode { get; set; }
        public string ItemMasterDescription { get; set; }
        public int ItemBrandId { get; set; }
        public int ItemUomId { get; set; }
        public string ItemUomCode { get; set; }
        public string BaseItemUomCode { get; set; }
        /// <summary>
        /// Qty is a decimal, so it can carry fractional quantities, unlike the int counts
        /// elsewhere.
        /// </summary>
        public decimal Qty { get; set; }
        public bool IsMisplaced { get; set; }
        public bool IsUnexpected { get; set; }
        public bool IsWrongContainer { get; set; }
        public bool IsRFID { get; set; }
    }
}
