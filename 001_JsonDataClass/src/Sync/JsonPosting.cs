/*
 * Request body holding a list of JsonSerialInfo2 serial entries, with store, company, warehouse,
 * remark and date context.
 */
using System;
using System.Collections.Generic;

namespace JsonDataClass.Sync
{
    public class JsonPosting
    {
        /// <summary>
        /// Serials starts empty, so entries can be added directly.
        /// </summary>
        public JsonPosting()
        {
            Serials = new List<JsonSerialInfo2>();
        }
        public List<JsonSerialInfo2> Serials { get; set; }
        public string PosId { get; set; }
        public string StoreCode { get; set; }
        public string Remark { get; set; }
        public DateTime SalesDate { get; set; }
        public DateTime TransactionDate { get; set; }
        public int CompId { get; set; }
        public int WarehouseId { get; set; }
        public DateTime SyncTime { get; set; }
    }
}
