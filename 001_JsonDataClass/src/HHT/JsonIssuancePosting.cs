/*
 * Issuance posting body: warehouse, label count, issuance id, vehicle, delivery method, printer
 * detail and SKU lines.
 */
using System.Collections.Generic;

namespace JsonDataClass.HHT
{
    public class JsonIssuancePosting
    {
        public JsonIssuancePosting()
        {
            Details = new List<JsonSKU>();
        }

        public int WarehouseId { get; set; }
        public int LabelCount { get; set; }
        public ulong IssuanceId { get; set; }
        public string Vehicle { get; set; }
        public string DeliveryMethod { get; set; }
        /// <summary>
        /// The constructor does not create PrinterDetail, so it stays null unless set, while
        /// Details starts as an empty list.
        /// </summary>
        public JsonPrinterDetail PrinterDetail { get; set; }
        public List<JsonSKU> Details { get; set; }
    }
}
