/*
 * Item lookup row holding item and unit ids and codes, a description, barcode and remark, and a
 * non-RFID flag. No property raises change events.
 */
namespace JsonDataClass.HHT
{
    public class JsonSkuQuery
    {
        public ulong ItemMasterId { get; set; }
        public string ItemMasterCode { get; set; }
        public string ItemMasterDesc { get; set; }
        public ulong ItemUomId { get; set; }
        public string ItemUomCode { get; set; }
        public string Barcode { get; set; }
        public string Remark { get; set; }
        public bool IsNonRFID { get; set; }
    }
}
