/*
 * Describes items and item groups. JsonItemList wraps a list of JsonItem records, and a
 * three-level group tree runs from JsonItemGrp to JsonSubItemGroup to JsonSubSubItemGroup. Each
 * level's constructor creates its child list empty, so on a new instance the tree can be walked
 * without null checks. A list set through a property can still be null. JsonItem is a flat record
 * of descriptive text, unit-of-measure names, stock levels, pricing, stock-count fields and audit
 * dates, with no logic.
 */
using System;
using System.Collections.Generic;

namespace JsonDataClass
{
    public class JsonItemList
    {
        public JsonItemList()
        {
            ItemLists = new List<JsonItem>();
        }

        public List<JsonItem> ItemLists { get; set; }
    }

    public class JsonItem
    {
        public JsonItem()
        {
        }

        public string ItemCode { get; set; }
        /// <summary>
        /// UOM, SalesUOM, PurchaseUOM, ReportUOM and BaseUOM are separate strings.
        /// AutoUOMConversion is only a flag, and no conversion happens in this class.
        /// </summary>
        public string UOM { get; set; }
        public long DocKey { get; set; }
        public string Description { get; set; }
        public string Desc2 { get; set; }
        public string FurtherDescription { get; set; }
        public string ItemGroup { get; set; }
        public string ItemType { get; set; }
        public decimal AssemblyCost { get; set; }
        /// <summary>
        /// LeadTime is text while LeadTimeDay is a day count, and neither is derived from the
        /// other.
        /// </summary>
        public string LeadTime { get; set; }
        public bool StockControl { get; set; }
        public bool HasSerialNo { get; set; }
        public bool HasBatchNo { get; set; }
        public decimal DutyRate { get; set; }
        public string Taxtype { get; set; }
        public string Note { get; set; }
        public string Location { get; set; }
        /// <summary>
        /// ImageFileName and ImageBinStr are set independently, so one can be present without the
        /// other.
        /// </summary>
        public string ImageFileName { get; set; }
        /// <summary>
        /// The image arrives as base64 text, so decode it before use; a
        /// large image makes the payload grow by about a third.
        /// </summary>
        public string ImageBinStr { get; set; }   //please assume image is in base64    
        /// <summary>
        /// CostingMethod is a plain int with no enum behind it, and it defaults to 0.
        /// </summary>
        public int CostingMethod { get; set; }
        public string SalesUOM { get; set; }
        public string PurchaseUOM { get; set; }
        public string ReportUOM { get; set; }
        /// <summary>
        /// LastModified, CreatedTimeStamp and LastUpdate are non-nullable, so unset values read as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime LastModified { get; set; }
        public string LastModifiedUserID { get; set; }
        public DateTime CreatedTimeStamp { get; set; }
        public string CreatedUserID { get; set; }
        public bool IsActive { get; set; }
        public DateTime LastUpdate { get; set; }
        public string SNFormatName { get; set; }
        public bool IsCalcBonusPoint { get; set; }
        public decimal MarkupRatio { get; set; }
        public bool HasPromoter { get; set; }
        public string GlobalCode { get; set; }
        public string ItemBrand { get; set; }
        public string ItemModel { get; set; }
        public int LeadTimeDay { get; set; }
        public string ExternalLink { get; set; }
        public bool Discontinued { get; set; }
        public bool AutoUOMConversion { get; set; }
        public string BaseUOM { get; set; }
        public bool BackOrderControl { get; set; }
        public string PurchaseTaxType { get; set; }
        /// <summary>
        /// BalQty and BalUOMQty are both stored as given; the class does not compute one from the
        /// other.
        /// </summary>
        public decimal BalQty { get; set; }
        public decimal BalUOMQty { get; set; }
        /// <summary>
        /// Nothing checks that MinQty is at most MaxQty, or that the reorder values fall inside
        /// that range.
        /// </summary>
        public decimal MinQty { get; set; }
        public decimal MaxQty { get; set; }
        public decimal ReOrderLvl { get; set; }
        public decimal ReOrderQty { get; set; }
        public string Remark1 { get; set; }
        public string Remark2 { get; set; }
        public string Barcode { get; set; }
        /// <summary>
        /// AdjustedQty is stored as given, not worked out from StockCountQty and BalQty.
        /// </summary>
        public decimal StockCountQty { get; set; }
        public decimal AdjustedQty { get; set; }
        public long StockCountEntryId { get; set; }
        public int StockCountLocationId { get; set; }
        public int CompanyId { get; set; }
        /// <summary>
        /// No check orders MinSellPrice, the standard prices and MaxSellPrice against each other.
        /// </summary>
        public decimal StdSellPrice1 { get; set; }
        public decimal StdSellPrice2 { get; set; }
        public decimal MinSellPrice { get; set; }
        public decimal MaxSellPrice { get; set; }
        public string PrintTemplate { get; set; }
    }

    public class JsonItemGrp
    {
        public JsonItemGrp()
        {
            // SubGroup starts empty, so a group with no sub-groups has an empty list rather than
            // null.
            SubGroup = new List<JsonSubItemGroup>();
        }

        public string Code { get; set; }
        public string Description { get; set; }
        public List<JsonSubItemGroup> SubGroup { get; set; }
    }

    public class JsonSubItemGroup
    {
        public JsonSubItemGroup()
        {
            // SubSubGroup starts empty, so the innermost level of the tree can be looped over at
            // once.
            SubSubGroup = new List<JsonSubSubItemGroup>();
        }

        public string Code { get; set; }
        public string Description { get; set; }
        public List<JsonSubSubItemGroup> SubSubGroup { get; set; }
    }

    public class JsonSubSubItemGroup
    {
        public JsonSubSubItemGroup()
        {
        }
        public string Code { get; set; }
        public string Description { get; set; }
    }
}
