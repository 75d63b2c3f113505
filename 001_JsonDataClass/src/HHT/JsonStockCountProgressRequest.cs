/*
 * Progress request for one stock count with item master, bin and parent serial ids, carrying the
 * EPC ids scanned so far; the list starts empty.
 */
using System.Collections.Generic;

namespace JsonDataClass.HHT
{
    public class JsonStockCountProgressRequest
    {
        public JsonStockCountProgressRequest()
        {
            ScannedEpcDetails = new List<ulong>();
        }

        public int WarehouseId { get; set; }
        public long StockCountId { get; set; }
        public ulong ItemMasterId { get; set; }
        public ulong BinId { get; set; }
        public ulong ParentSerialId { get; set; }
        public List<ulong> ScannedEpcDetails { get; set; }
    }
}
