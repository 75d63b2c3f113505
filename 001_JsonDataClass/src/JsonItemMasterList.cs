/*
 * Returns item master rows as a response object: a success flag, a message, and a list of
 * JsonItemMaster entries that the constructor creates empty. JsonItemMaster is a flat record that
 * mixes codes, stock levels, numeric ids and flags.
 */
using System.Collections.Generic;

namespace JsonDataClass
{
    public class JsonItemMasterListResponse
    {
        public JsonItemMasterListResponse()
        {
            ItemLists = new List<JsonItemMaster>();
        }

        public bool Success { get; set; }
        public string Message { get; set; }
        public List<JsonItemMaster> ItemLists { get; set; }
    }

    public class JsonItemMaster
    {
        public JsonItemMaster()
        {
        }

        public string Group     {get;set;}
        public string ItemMasterCode    {get;set;}
        public string Description    {get;set;}
        public string PartNo     {get;set;}
        public string Barcode    {get;set;}
        public bool StockControl    {get;set;}
        public bool Active    {get;set;}
        public string UOM     {get;set;}
        public decimal BalQty     {get;set;}
        public decimal BalUOMQty     {get;set;}
        public decimal MinQty     {get;set;}
        public decimal MaxQty     {get;set;}
        public decimal ReOrderLvl     {get;set;}
        public decimal ReOrderQty     {get;set;}
        /// <summary>
        /// LastUpdated is a string rather than a DateTime, so any date logic must parse it first.
        /// </summary>
        public string LastUpdated    {get;set;}
        public string LastUpdatedUser    {get;set;}
        public string ItemUomCode    {get;set;}
        public int SkuBarocdeMapId     {get;set;}
        public int ItemMasterId     {get;set;}
        public int ItemUomId     {get;set;}
        /// <summary>
        /// Active and IsActive are separate bools, and nothing keeps them equal.
        /// </summary>
        public bool IsRfid    {get;set;}
        public bool IsActive    {get;set;}
        /// <summary>
        /// IsFA is nullable, so null means unset and is distinct from false.
        /// </summary>
        public bool? IsFA    {get;set;}
        public string Image { get; set; }
    }

}
