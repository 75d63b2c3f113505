/*
 * Bundles a warehouse id, a remark and one item and unit pair with three detail lists: bare serial
 * ids, SKU rows and full serial records.
 */
using System.Collections.Generic;

namespace JsonDataClass.HHT
{
    public class JsonDetailPosting
    {
        /// <summary>
        /// All three lists start empty, so a new instance holds empty lists rather than nulls.
        /// </summary>
        public JsonDetailPosting()
        {
            SerialIdList = new List<ulong>();
            SkuDetailList = new List<JsonSKU>();
            SerialDetailList = new List<JsonOrderSerial>();
        }
        public int WarehouseId { get; set; }
        public string Remark { get; set; }
        public ulong ItemMasterId { get; set; }
        public ulong ItemUomId { get; set; }
        public List<ulong> SerialIdList { get; set; }
        public List<JsonSKU> SkuDetailList { get; set; }
        public List<JsonOrderSerial> SerialDetailList { get; set; }
    }
}
