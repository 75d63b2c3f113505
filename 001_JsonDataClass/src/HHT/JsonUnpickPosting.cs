/*
 * Unpick posting for one picking and picking container in a warehouse, listing the order serials
 * to unpick; Details starts empty.
 */
using System.Collections.Generic;

namespace JsonDataClass.HHT
{
    public class JsonUnpickPosting
    {
        public JsonUnpickPosting()
        {
            Details = new List<JsonOrderSerial>();
        }

        public int WarehouseId { get; set; }
        public ulong PickingId { get; set; }
        public ulong PickingContainerId { get; set; }
        public List<JsonOrderSerial> Details { get; set; }
    }
}
