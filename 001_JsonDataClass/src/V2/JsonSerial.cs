/*
 * A flat record for one serial-numbered unit. It gathers identity (serial, EPC, parent and child
 * serials), item and unit-of-measure data, quantities, and order, receiving, picking and transfer
 * links. It also holds status flags and six price strings. JsonSerialPosting, JsonSerialResponse
 * and JsonSingleSerialResponse in this namespace all carry it.
 */
using System.Collections.Generic;

namespace JsonDataClass.V2
{
    public class JsonSerial
    {
        public long ItemSerialId { get; set; }
        public long ParentSerialId { get; set; }
        public string SerialNo { get; set; }
        public string ChildSerial { get; set; }
        /// <summary>
        /// The class has no constructor, so ChildEpcs, DeliveryOrderSerialIds and PickingIds are
        /// null until assigned. Callers must check before enumerating them.
        /// </summary>
        public System.Collections.Generic.List<string> ChildEpcs { get; set; }
        public string EpcNo { get; set; }
        public decimal Qty { get; set; }
        public decimal DisplayQty { get; set; }
        public string ItemMasterCode { get; set; }
        public string Description { get; set; }
        public string Brand { get; set; }
        public string ItemUomCode { get; set; }
        public long DetailId { get; set; }
        /// <summary>
        /// ItemMasterId and ItemUomId are nullable here, so an absent id reads as null rather than
        /// 0. JsonDetail holds the same ids as plain int.
        /// </summary>
        public int? ItemMasterId { get; set; }
        public int? ItemUomId { get; set; }
        public long DeliveryOrderSerialId { get; set; }
        public long OrderId { get; set; }
        public decimal OriginalQty { get; set; }
        public bool IsRfid { get; set; }
        public int BinId { get; set; }
        public bool IsInvalid { get; set; }

        public long ReceivingSerialId { get; set; }
        public string OrderNo { get; set; }
        public bool OrderIsIssued { get; set; }
        public string ItemCategory { get; set; }
        public string Color { get; set; }
        public string Size { get; set; }
        public string Image { get; set; }
        public string Location { get; set; }
        public System.DateTime? ReceivedDate { get; set; }
        public string ParentSerial { get; set; }
        public string Status { get; set; }
        public decimal Weight { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// IsFA is a string on this class, not a bool as on JsonSku. Consumers compare its text
        /// rather than test a flag.
        /// </summary>
        public string IsFA { get; set; }
        public System.DateTime? TransferDate { get; set; }
        public string TransferOrder { get; set; }
        public string Batch { get; set; }
        public long PickingId { get; set; }
        
        public int LineNo { get; set; }
        public bool IsIssued { get; set; }
        public bool IsPicked { get; set; }
        public bool IsReceived { get; set; }
        public bool IsActive { get; set; }
        public string RegradedSerialNo { get; set; }
        public string RegradedItemMasterCode { get; set; }
        public List<long> DeliveryOrderSerialIds { get; set; }
        public List<long> PickingIds { get; set; }

        /// <summary>
        /// Prices are held as strings, so this type applies no numeric parsing, format or rounding.
        /// </summary>
        public string NormalPrice1 { get; set; }
        public string PromoPrice1 { get; set; }
        public string PromoPrice2 { get; set; }
        public string NormalPrice2 { get; set; }
        public string NormalPrice3 { get; set; }
        public string PromoPrice3 { get; set; }
    }
}
