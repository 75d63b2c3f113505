/*
 * Stock count posting: entity, warehouse and count ids; scanned EPC ids; counted SKU lines;
 * unregistered EPCs; a remark; required bin and container ids; and caller flags.
 */
using System.Collections.Generic;

namespace JsonDataClass.HHT
{
    public class JsonStockCountPosting
    {
        public JsonStockCountPosting()
        {
            EpcDetails = new List<ulong>();
            SkuDetailList = new List<JsonSKU>();
            NotRegisteredEpcList = new List<string>();
        }

        public int EntityId { get; set; }
        public int WarehouseId { get; set; }
        public long StockCountId { get; set; }
        /// <summary>
        /// EpcDetails holds ulong ids, while NotRegisteredEpcList holds raw EPC strings; all three
        /// lists start empty.
        /// </summary>
        public List<ulong> EpcDetails { get; set; }
        public List<JsonSKU> SkuDetailList { get; set; }
        public List<string> NotRegisteredEpcList { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// IsOverwriteCount, EntityStockTake and IsDorvanixOutlet default to false, and every
        /// required id reads zero when not sent.
        /// </summary>
        public bool IsOverwriteCount { get; set; }
        public int requiredBinId { get; set; }
        public int requiredBinTypeId { get; set; }
        public int requiredRFIDBinId { get; set; }
        public int requiredNonRFIDBinId { get; set; }
        public bool EntityStockTake { get; set; }
        public long requiredContainerId { get; set; }
        public int UserId { get; set; }
        public int CompanyId { get; set; }
        public bool IsDorvanixOutlet { get; set; }
    }
}
