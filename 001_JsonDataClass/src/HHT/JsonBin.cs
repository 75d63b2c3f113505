/*
 * Describes one storage bin: its type, zone and warehouse by id and code; volume, weight and
 * quantity figures; the item it holds; staging and floor-role flags; and the serial records of any
 * pallet already in it. The constructor makes ExistingPalletSerialDetails an empty list, so a new
 * bin reports no pallet serials instead of null.
 */
using System.Collections.Generic;

namespace JsonDataClass.HHT
{
    public class JsonBin
    {
        public JsonBin()
        {
            this.ExistingPalletSerialDetails = new List<JsonOrderSerial>();
        }
        public int BinId { get; set; }
        public int BinTypeId { get; set; }
        public string BinTypeCode { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public int ZoneId { get; set; }
        public string ZoneCode { get; set; }
        public int WarehouseId { get; set; }
        public string WarehouseCode { get; set; }
        /// <summary>
        /// Current and maximum volume and weight are stored as given. Nothing in this class
        /// compares them or derives UtilizationPercentage or BackGroundColor from them.
        /// </summary>
        public decimal CurrentVolume { get; set; }
        public decimal MaxVolume { get; set; }
        public decimal CurrentWeight { get; set; }
        public decimal MaxWeight { get; set; }
        public bool HasMaxQty { get; set; }
        public int MaxQty { get; set; }
        public int CurrentQty { get; set; }
        public int MaxPalletQty { get; set; }
        public ulong ItemMasterId { get; set; }
        public ulong ItemUomId { get; set; }
        public ulong ItemInfoId { get; set; }
        public int ItemQty { get; set; }
        public bool HasAvailQty { get; set; }
        public int AvailQty { get; set; }
        public int UtilizationPercentage { get; set; }
        public string BackGroundColor { get; set; }
        public bool IsSkuExist { get; set; }
        public List<JsonOrderSerial> ExistingPalletSerialDetails { get; set; }
        public bool IsReceivingStaging { get; set; }
        public bool IsPutawayStaging { get; set; }
        public bool IsPickingStaging { get; set; }
        public bool IsIssuanceStaging { get; set; }
        public bool IsSellingFloor { get; set; }
        public bool IsBackOffice { get; set; }
    }
}
