/*
 * Carries one adjustment request. It holds three posting descriptor strings; user, bin, warehouse,
 * order and item ids; original and new quantities; reason, remarks, batch and type codes; a
 * customer, a pallet serial and a flag; plus lists of EPC strings, serial ids, serial records and
 * SKU rows. All four lists start empty.
 */
using System.Collections.Generic;

namespace JsonDataClass.HHT
{
    public class JsonSerialAdjustPosting
    {
        public JsonSerialAdjustPosting()
        {
            EpcDetails = new List<string>();
            SerialIdDetails = new List<ulong>();
            SerialDetailList = new List<JsonOrderSerial>();
            SkuDetailList = new List<JsonSKU>();
        }

        /// <summary>
        /// PostingName, PostingPath and PostingMethod are plain strings, and nothing checks their
        /// content.
        /// </summary>
        public string PostingName { get; set; }
        public string PostingPath { get; set; }
        public string PostingMethod { get; set; }

        #region "General"
        public int UserId { get; set; }
        public int BinId { get; set; }
        public int WarehouseId { get; set; }
        public ulong OrderId { get; set; }
        public ulong ItemMasterId { get; set; }
        public ulong ItemUomId { get; set; }
        /// <summary>
        /// OriginalQty and NewQty are unsigned, so neither can hold a negative count.
        /// </summary>
        public ulong OriginalQty { get; set; }
        public ulong NewQty { get; set; }
        public int ReasonId { get; set; }
        public string Reason { get; set; }
        public string Remark { get; set; }
        public string Remark2 { get; set; }
        public string BatchNo { get; set; }
        public string AdjustmentTypeCode { get; set; }
        public string LooseType { get; set; }
        public string Code { get; set; }
        public int CustomerId { get; set; }
        public ulong PalletSerialId { get; set; }
        public bool Flag { get; set; }

        public List<string> EpcDetails { get; set; }
        public List<ulong> SerialIdDetails { get; set; }
        #endregion

        #region "Specific"
        public List<JsonOrderSerial> SerialDetailList { get; set; }
        public List<JsonSKU> SkuDetailList { get; set; }
        #endregion
    }
}
