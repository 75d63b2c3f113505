/*
 * Slimmer posting form of an order line. It holds ids, a scanned count that defaults to 0, and
 * serials as plain strings instead of serial objects. The string list starts empty.
 */
using System.Collections.Generic;

namespace JsonDataClass.HHT
{
    public class JsonItemPostingDetail
    {
        public JsonItemPostingDetail()
        {
            OrderSerialList = new List<string>();
        }

        #region "JSON Properties"
        
        public ulong OrderDetailId { get; set; }
        public ulong ItemMasterId { get; set; }
        public ulong ItemUomId { get; set; }
        public uint ScannedQty { get; set; } = 0U;
        public List<string> OrderSerialList { get; set; }

        #endregion
    }
}
