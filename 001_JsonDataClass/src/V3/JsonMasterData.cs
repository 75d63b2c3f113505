/*
 * Defines the JSON shapes for master data (sites, items with their units of measure, vendors,
 * customers, adjustment types and serials) and for inventory counts and item transactions. The
 * classes hold no logic; a JSON serializer fills them and Swashbuckle describes them to Swagger.
 * Properties marked SwaggerSchema(ReadOnly = true) are flagged readOnly in the generated OpenAPI
 * schema, which tells clients the server fills them, while unmarked properties are ones a client
 * may send. Some parent classes create their child lists in their constructors to hold nested
 * rows. The classes named JsonGet… add a parent key to a child shape so the row can stand alone.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Swashbuckle.AspNetCore.Annotations;

namespace JsonDataClass.V3
{
    /// <summary>
    /// Site record in which Id, CompanyCode, EntityGroupCode and the four audit fields are marked
    /// server-filled, while the rest, including EntityCode and RegionCode, are left for the client
    /// to send.
    /// </summary>
    public class JsonSite
    {
        [SwaggerSchema(ReadOnly = true)]
        public uint Id { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        [SwaggerSchema(ReadOnly = true)]
        public string CompanyCode { get; set; }
        [SwaggerSchema(ReadOnly = true)]
        public string EntityGroupCode { get; set; }
        public string EntityCode { get; set; }
        public string RegionCode { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string PostCode { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        /// <summary>
        /// Longitude and Latitude are non-nullable decimals, so a payload without them yields 0
        /// rather than null, and that cannot be told apart from a real coordinate of 0.
        /// </summary>
        public decimal Longitude { get; set; }
        public decimal Latitude { get; set; }
        /// <summary>
        /// IsActive is bool? here, unlike the other master classes, so an absent value stays null
        /// instead of falling back to false.
        /// </summary>
        public bool? IsActive { get; set; }
        public bool IsTrackInventory { get; set; }
        /// <summary>
        /// CreatedDate and LastUpdatedDate are non-nullable, so when they are not set they hold
        /// DateTime.MinValue; the same four audit fields recur on most classes below.
        /// </summary>
        [SwaggerSchema(ReadOnly = true)] public string CreatedBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime CreatedDate { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string LastUpdatedBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime LastUpdatedDate { get; set; }
    }

    /// <summary>
    /// Unit of measure for one item, nested in JsonItemMaster.ItemUomList; it has no Id of its own
    /// and is named only by ItemUomCode.
    /// </summary>
    public class JsonItemUom
    {
        public string ItemUomCode { get; set; }
        public string ItemUomDesc { get; set; }
        public bool IsBase { get; set; }
        public decimal Multiplier { get; set; }
        public decimal Length { get; set; }
        public decimal Width { get; set; }
        public decimal Height { get; set; }
        public decimal Weight { get; set; }
        public decimal DefaultPackageQty { get; set; }
        public bool IsActive { get; set; }
        /// <summary>
        /// TrackByRFID is bool?, so null (absent) is distinct from false, whereas
        /// JsonSerial.TrackByRFID is a plain bool.
        /// </summary>
        public bool? TrackByRFID { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string CreatedBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime CreatedDate { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string LastUpdatedBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime LastUpdatedDate { get; set; }
    }

    /// <summary>
    /// Flat form of JsonItemUom that adds ItemMasterId, of the same uint type as JsonItemMaster.Id,
    /// so a unit row returned on its own still points at its item.
    /// </summary>
    public class JsonGetItemUom : JsonItemUom
    {
        public uint ItemMasterId { get; set; }
    }

    public class JsonItemMaster
    {
        /// <summary>
        /// Creating ItemUomList here means a payload that omits the list still yields an empty
        /// list, not null; an explicit null in the JSON replaces it with null.
        /// </summary>
        public JsonItemMaster()
        {
            ItemUomList = new List<JsonItemUom>();
        }
        
        [SwaggerSchema(ReadOnly = true)]
        public uint Id { get; set; }
        public string ItemMasterCode { get; set; }
        public string ItemMasterDesc { get; set; }
        public string ItemGroupCode { get; set; }
        public string ItemGroupDesc { get; set; }
        public string ItemBrandCode { get; set; }
        public string ItemSizeCode { get; set; }
        public string ItemColorCode { get; set; }
        public string ItemSubGroupCode { get; set; }
        public string ItemSubGroup2Code { get; set; }
        public decimal MinStockLevel { get; set; }
        public string Remark { get; set; }
        public bool IsActive { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string CreatedBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime CreatedDate { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string LastUpdatedBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime LastUpdatedDate { get; set; }
        public List<JsonItemUom> ItemUomList { get; set; }
    }

    /// <summary>
    /// Vendor record whose Address and BillingAddress are single strings, unlike the three address
    /// lines of JsonSite and JsonCustomer.
    /// </summary>
    public class JsonVendor
    {
        [SwaggerSchema(ReadOnly = true)]
        public uint Id { get; set; }
        public string Code { get; set; }
        [SwaggerSchema(ReadOnly = true)]
        public string CompanyCode { get; set; }
        public string Description { get; set; }
        public string PhoneNo { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public string BillingAddress { get; set; }
        public bool IsActive { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string CreatedBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime CreatedDate { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string LastUpdatedBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime LastUpdatedDate { get; set; }
    }

    /// <summary>
    /// Adjustment type settings; ApprovalLevel is a signed int with no range check here, and
    /// IsAdjustIn, AttachmentCompulsory and ImageCompulsory are plain flags that default to false
    /// when absent.
    /// </summary>
    public class JsonAdjustmentType
    {
        [SwaggerSchema(ReadOnly = true)]
        public uint Id { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string Category { get; set; }
        public int ApprovalLevel { get; set; }
        public bool IsAdjustIn { get; set; }
        public bool AttachmentCompulsory { get; set; }
        public bool ImageCompulsory { get; set; }
        public bool IsActive { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string CreatedBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime CreatedDate { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string LastUpdatedBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime LastUpdatedDate { get; set; }
    }

    /// <summary>
    /// Customer record in which CompanyCode is marked server-filled while CustomerGroupCode is sent
    /// by the client.
    /// </summary>
    public class JsonCustomer
    {
        [SwaggerSchema(ReadOnly = true)]
        public uint Id { get; set; }
        public string Code { get; set; }
        [SwaggerSchema(ReadOnly = true)]
        public string CompanyCode { get; set; }
        public string CustomerGroupCode { get; set; }
        public string Description { get; set; }
        public string PhoneNo { get; set; }
        public string Email { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string BillingAddress { get; set; }
        public bool IsActive { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string CreatedBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime CreatedDate { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string LastUpdatedBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime LastUpdatedDate { get; set; }
    }

    /// <summary>
    /// Serial record in which only Serial is left writable; every other property, including the
    /// stock position (SiteCode, ZoneCode, BinCode) and Status, is marked read-only. Its Id is a
    /// long, wider than the uint Ids of the master classes.
    /// </summary>
    public class JsonSerial
    {
        [SwaggerSchema(ReadOnly = true)]
        public long Id { get; set; }
        [SwaggerSchema(ReadOnly = true)]
        public string Batch { get; set; }
        public string Serial { get; set; }
        [SwaggerSchema(ReadOnly = true)]
        public string SupplierSerial { get; set; }
        [SwaggerSchema(ReadOnly = true)]
        public string EncodedEPC { get; set; }
        [SwaggerSchema(ReadOnly = true)]
        public decimal Qty { get; set; }
        [SwaggerSchema(ReadOnly = true)]
        public string Remark { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string CreatedBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime CreatedDate { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string LastUpdatedBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime LastUpdatedDate { get; set; }
        [SwaggerSchema(ReadOnly = true)]
        public string ItemMasterCode { get; set; }
        [SwaggerSchema(ReadOnly = true)]
        public string ItemUomCode { get; set; }
        [SwaggerSchema(ReadOnly = true)]
        public bool TrackByRFID { get; set; }
        [SwaggerSchema(ReadOnly = true)]
        public string SiteCode { get; set; }
        [SwaggerSchema(ReadOnly = true)]
        public string ZoneCode { get; set; }
        [SwaggerSchema(ReadOnly = true)]
        public string BinCode { get; set; }
        [SwaggerSchema(ReadOnly = true)]
        public string Status { get; set; }
    }

    /// <summary>
    /// Stock figure for one location, item and unit: the client may send the three keys, and every
    /// quantity is a read-only decimal filled by the server.
    /// </summary>
    public class JsonInventoryCount
    {
        public string Location { get; set; }
        public string ItemMasterCode { get; set; }
        public string ItemUomCode { get; set; }
        [SwaggerSchema(ReadOnly = true)]
        public decimal Qty { get; set; }
        [SwaggerSchema(ReadOnly = true)]
        public decimal TotalIncomingQty { get; set; }
        [SwaggerSchema(ReadOnly = true)]
        public decimal IncomingSupplierQty { get; set; }
        [SwaggerSchema(ReadOnly = true)]
        public decimal IncomingTransferQty { get; set; }
        [SwaggerSchema(ReadOnly = true)]
        public decimal TotalOutgoingQty { get; set; }
    }

    /// <summary>
    /// Pairs a location with a quantity, as the element type of
    /// JsonInventoryCountBySku.AvailQtyList.
    /// </summary>
    public class JsonLocationQty
    {
        public string Location { get; set; }
        public decimal Qty { get; set; }
    }

    /// <summary>
    /// Per-item-and-unit view listing quantity by location; the constructor makes AvailQtyList
    /// empty rather than null, and Id here is an int with no read-only mark.
    /// </summary>
    public class JsonInventoryCountBySku
    {
        public JsonInventoryCountBySku()
        {
            AvailQtyList = new List<JsonLocationQty>();
        }

        public int Id { get; set; }
        public string ItemMasterCode { get; set; }
        public string ItemUomCode { get; set; }
        public List<JsonLocationQty> AvailQtyList { get; set; }
    }

    /// <summary>
    /// Item transaction header whose serial lines sit in TranDetailList, which the constructor sets
    /// to an empty list.
    /// </summary>
    public class JsonItemTransaction
    {
        public JsonItemTransaction()
        {
            TranDetailList = new List<JsonItemTransactionSerial>();
        }

        public long Id { get; set; }
        public string TransactionId { get; set; }
        public string TranType { get; set; }
        public string ItemMasterCode { get; set; }
        /// <summary>
        /// TotalQty is kept as sent; nothing in this class ties it to the sum of the Qty values in
        /// TranDetailList.
        /// </summary>
        public decimal TotalQty { get; set; }
        public string TransactionSiteCode { get; set; }
        public string TransactionBy { get; set; }
        public DateTime TransactionDate { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// Null is allowed here; no constructor creates this object.
        /// </summary>
        public JsonItemTransactionExtraDetail ExtraDetail { get; set; }
        public List<JsonItemTransactionSerial> TranDetailList { get; set; }
    }

    /// <summary>
    /// Origin and destination for a transaction, given as an Ori/Dest pair at each of the site,
    /// zone and bin levels.
    /// </summary>
    public class JsonItemTransactionExtraDetail
    {
        public string OriSiteCode { get; set; }
        public string DestSiteCode { get; set; }
        public string OriZoneCode { get; set; }
        public string DestZoneCode { get; set; }
        public string OriBinCode { get; set; }
        public string DestBinCode { get; set; }
    }

    /// <summary>
    /// One serial line of a transaction: a serial code and its decimal quantity.
    /// </summary>
    public class JsonItemTransactionSerial
    {
        public string SerialCode { get; set; }
        public decimal Qty { get; set; }
    }

    /// <summary>
    /// Flat form that adds ItemTranId, of the same long type as JsonItemTransaction.Id, so the line
    /// can be linked to its transaction when returned on its own.
    /// </summary>
    public class JsonGetItemTransactionSerial : JsonItemTransactionSerial
    {
        public long ItemTranId { get; set; }
    }
}
