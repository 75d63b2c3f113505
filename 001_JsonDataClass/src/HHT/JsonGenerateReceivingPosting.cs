/*
 * Holds a warehouse id plus a list of serial ids. The list starts empty, not null.
 */
using System.Collections.Generic;

namespace JsonDataClass.HHT
{
    public class JsonGenerateReceivingPosting
    {
        public JsonGenerateReceivingPosting()
        {
            SerialId = new List<ulong>();
        }
        public int WarehouseId { get; set; }
        public List<ulong> SerialId { get; set; }
    }
}
