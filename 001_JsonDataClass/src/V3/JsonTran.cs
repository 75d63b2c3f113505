/*
 * Defines the JSON shapes for orders: receiving, sales, transfer and picking orders, built on
 * three shared bases for the header, the detail line and the serial. Each order header owns a list
 * of detail lines and each receiving detail owns a list of serials, and the constructors create
 * all of these lists empty. SwaggerSchema(ReadOnly = true) marks what the server fills.
 * JsonPropertyOrder(-1) on every base property puts the base fields ahead of properties left at
 * the default order 0, which covers every property the derived classes add.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Swashbuckle.AspNetCore.Annotations;

namespace JsonDataClass.V3
{
    /// <summary>
    /// Shared order header: RefNo, SiteCode, DocType and Remark are client fields, while Id, Status
    /// and the audit stamps are marked server-filled.
    /// </summary>
    public class JsonBaseOrder
    {
        [SwaggerSchema(ReadOnly = true), JsonPropertyOrder(-1)] public long Id { get; set; }

        [JsonPropertyOrder(-1)] public string RefNo { get; set; }
        [JsonPropertyOrder(-1)] public string SiteCode { get; set; }
        [JsonPropertyOrder(-1)] public string DocType { get; set; }
        [JsonPropertyOrder(-1)] public string Remark { get; set; }
        [SwaggerSchema(ReadOnly = true), JsonPropertyOrder(-1)]
        public string Status { get; set; }
        [SwaggerSchema(ReadOnly = true), JsonPropertyOrder(-1)] public string CreatedBy { get; set; }
        [SwaggerSchema(ReadOnly = true), JsonPropertyOrder(-1)] public DateTime CreatedDate { get; set; }
        [SwaggerSchema(ReadOnly = true), JsonPropertyOrder(-1)] public string LastUpdatedBy { get; set; }
        [SwaggerSchema(ReadOnly = true), JsonPropertyOrder(-1)] public DateTime LastUpdatedDate { get; set; }
    }

    /// <summary>
    /// Shared detail line for one item and unit with a decimal Qty; its long Id matches the type of
    /// the ReceivingDetailId that JsonGetReceivingSerial carries.
    /// </summary>
    public class JsonBaseOrderDetail
    {
        [SwaggerSchema(ReadOnly = true), JsonPropertyOrder(-1)] public long Id { get; set; }

        [JsonPropertyOrder(-1)] public string ItemMasterCode { get; set; }
        [JsonPropertyOrder(-1)] public string ItemMasterDesc { get; set; }
        [JsonPropertyOrder(-1)] public string ItemUomCode { get; set; }
        [JsonPropertyOrder(-1)] public decimal Qty { get; set; }
        [JsonPropertyOrder(-1)] public string Remark { get; set; }
        [JsonPropertyOrder(-1)] public bool IsActive { get; set; }
        [SwaggerSchema(ReadOnly = true), JsonPropertyOrder(-1)] public string CreatedBy { get; set; }
        [SwaggerSchema(ReadOnly = true), JsonPropertyOrder(-1)] public DateTime CreatedDate { get; set; }
        [SwaggerSchema(ReadOnly = true), JsonPropertyOrder(-1)] public string LastUpdatedBy { get; set; }
        [SwaggerSchema(ReadOnly = true), JsonPropertyOrder(-1)] public DateTime LastUpdatedDate { get; set; }
    }

    /// <summary>
    /// Shared serial line; unlike the header, its Status is not marked read-only, and it carries
    /// only the creation stamps, with no last-updated pair.
    /// </summary>
    public class JsonBaseOrderSerial
    {
        [SwaggerSchema(ReadOnly = true), JsonPropertyOrder(-1)] public long Id { get; set; }

        [JsonPropertyOrder(-1)] public string Serial { get; set; }
        [JsonPropertyOrder(-1)] public string EncodedEPC { get; set; }
        [JsonPropertyOrder(-1)] public decimal Qty { get; set; }
        [JsonPropertyOrder(-1)]
        public string Status { get; set; }
        [JsonPropertyOrder(-1)] public string Remark { get; set; }
        [SwaggerSchema(ReadOnly = true), JsonPropertyOrder(-1)] public string CreatedBy { get; set; }
        [SwaggerSchema(ReadOnly = true), JsonPropertyOrder(-1)] public DateTime CreatedDate { get; set; }
    }

    /// <summary>
    /// Receiving order: the client sends VendorCode and the server fills VendorDescription. The
    /// label, receive and putaway dates are nullable, so each stays null until it is set instead of
    /// reading as DateTime.MinValue.
    /// </summary>
    public class JsonReceiving : JsonBaseOrder
    {
        public JsonReceiving()
        {
            OrderDetailList = new List<JsonReceivingDetail>();
        }

        public string VendorCode { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string VendorDescription { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string LabelGeneratedBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime? LabelGeneratedDate { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string ReceivedBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime? ReceivedDate { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string PutawayBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime? PutawayDate { get; set; }
        public List<JsonReceivingDetail> OrderDetailList { get; set; }
    }

    /// <summary>
    /// Flat detail row that adds ReceivingId, of the same long type as the owning JsonReceiving's
    /// Id, so the line can be returned outside its header.
    /// </summary>
    public class JsonGetReceivingDetail : JsonReceivingDetail
    {
        public long ReceivingId { get; set; }
    }

    public class JsonReceivingDetail : JsonBaseOrderDetail
    {
        /// <summary>
        /// Creating OrderSerialList here gives a line built without serials, including by
        /// deserialization, an empty list; an explicit null in the JSON still replaces it.
        /// </summary>
        public JsonReceivingDetail()
        {
            OrderSerialList = new List<JsonReceivingSerial>();
        }

        /// <summary>
        /// GeneratedQty, ReceivedQty and PutawayQty are server-filled figures that sit beside the
        /// client-set Qty from the base; nothing in these classes compares them.
        /// </summary>
        [SwaggerSchema(ReadOnly = true)] public decimal GeneratedQty { get; set; }
        [SwaggerSchema(ReadOnly = true)] public decimal ReceivedQty { get; set; }
        [SwaggerSchema(ReadOnly = true)] public decimal PutawayQty { get; set; }
        [SwaggerSchema(ReadOnly = true)] public List<JsonReceivingSerial> OrderSerialList { get; set; }
    }

    /// <summary>
    /// Flat serial row that adds ReceivingDetailId, matching the long Id of the owning detail line.
    /// </summary>
    public class JsonGetReceivingSerial : JsonReceivingSerial
    {
        public long ReceivingDetailId { get; set; }
    }

    /// <summary>
    /// Receiving serial with its own receive and putaway stamps, which, unlike the header's, are
    /// not marked read-only.
    /// </summary>
    public class JsonReceivingSerial : JsonBaseOrderSerial
    {
        public string ReceivedBy { get; set; }
        public DateTime? ReceivedDate { get; set; }
        public string PutawayBy { get; set; }
        public DateTime? PutawayDate { get; set; }
    }

    /// <summary>
    /// Sales order in which CustomerCode and PORefNo are client fields; CustomerDescription and the
    /// PickedBy, IssuedDOBy, IssuedBy, ClosedBy and CancelledBy stamps, each with a nullable date,
    /// are marked server-filled.
    /// </summary>
    public class JsonSalesOrder : JsonBaseOrder
    {
        public JsonSalesOrder()
        {
            OrderDetailList = new List<JsonOutboundDetail>();
        }

        public string CustomerCode { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string CustomerDescription { get; set; }
        public string PORefNo { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string PickedBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime? PickedDate { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string IssuedDOBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime? IssuedDODate { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string IssuedBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime? IssuedDate { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string ClosedBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime? ClosedDate { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string CancelledBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime? CancelledDate { get; set; }
        public List<JsonOutboundDetail> OrderDetailList { get; set; }
    }

    /// <summary>
    /// Transfer order that names DestSiteCode and carries the same five read-only stamp pairs as
    /// JsonSalesOrder.
    /// </summary>
    public class JsonTransferOrder : JsonBaseOrder
    {
        public JsonTransferOrder()
        {
            OrderDetailList = new List<JsonTransferDetail>();
        }

        public string DestSiteCode { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string PickedBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime? PickedDate { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string IssuedDOBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime? IssuedDODate { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string IssuedBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime? IssuedDate { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string ClosedBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime? ClosedDate { get; set; }
        [SwaggerSchema(ReadOnly = true)] public string CancelledBy { get; set; }
        [SwaggerSchema(ReadOnly = true)] public DateTime? CancelledDate { get; set; }
        public List<JsonTransferDetail> OrderDetailList { get; set; }
    }

    /// <summary>
    /// Picking order tied to an outbound order by the string OutboundOrderRefNo rather than by an
    /// Id. Its stamp pairs carry no read-only mark, so the schema presents them as client-writable,
    /// unlike the same fields on JsonSalesOrder and JsonTransferOrder.
    /// </summary>
    public class JsonPickingOrder : JsonBaseOrder
    {
        public JsonPickingOrder()
        {
            OrderDetailList = new List<JsonPickingDetail>();
        }

        public string OutboundOrderRefNo { get; set; }
        public string PickedBy { get; set; }
        public DateTime? PickedDate { get; set; }
        public string IssuedDOBy { get; set; }
        public DateTime? IssuedDODate { get; set; }
        public string IssuedBy { get; set; }
        public DateTime? IssuedDate { get; set; }
        public string ClosedBy { get; set; }
        public DateTime? ClosedDate { get; set; }
        public string CancelledBy { get; set; }
        public DateTime? CancelledDate { get; set; }
        public List<JsonPickingDetail> OrderDetailList { get; set; }
    }
}
