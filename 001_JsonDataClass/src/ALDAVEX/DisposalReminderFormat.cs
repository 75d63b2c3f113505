/*
 * Holds one disposal reminder row: a serial in a warehouse, with its code, type, long description,
 * and who last updated it and when.
 */
using System;

namespace JsonDataClass.ALDAVEX
{
    public class DisposalReminderFormat
    {
        public int WarehouseId { get; set; }
        public string Serial { get; set; }
        public string Code { get; set; }
        public string Type { get; set; }
        public string LongDescription { get; set; }
        public DateTime UpdatedDate { get; set; }
        public string UpdatedBy { get; set; }
    }
}
