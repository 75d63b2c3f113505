/*
 * Carries a warehouse, a remark and an item and unit pair, with serials held twice over: bare ids
 * in SerialIdDetails and full records in SerialDetails. Both lists start empty, and nothing keeps
 * the two in step.
 */
using System.Collections.Generic;

namespace JsonDataClass.HHT
{
    public class JsonSerialPosting
    {
        public JsonSerialPosting()
        {
            SerialIdDetails = new List<ulong>();
            SerialDetails = new List<JsonOrderSerial>();
        }
        public int WarehouseId { get; set; }
        public string Remark { get; set; }
        public ulong ItemMasterId { get; set; }
        public ulong ItemUomId { get; set; }
        public List<ulong> SerialIdDetails { get; set; }
        public List<JsonOrderSerial> SerialDetails { get; set; }
    }
}
