/*
 * Carries a warehouse, an item and unit pair, a printer id, a SerialCount and an IsAutoReceived
 * flag.
 */
namespace JsonDataClass.HHT
{
    public class JsonSerialGeneratePosting
    {
        public int WarehouseId { get; set; }
        public ulong ItemMasterId { get; set; }
        public ulong ItemUomId { get; set; }
        public int PrinterId { get; set; }
        public int SerialCount { get; set; }
        public bool IsAutoReceived { get; set; }
    }
}
