/*
 * Picking list detail request: a warehouse, one pick list id and a list of picking ids, which
 * starts empty.
 */
using System.Collections.Generic;

namespace JsonDataClass.HHT
{
    public class JsonPickingListDetailRequest
    {
        public JsonPickingListDetailRequest()
        {
            PickingIdList = new List<ulong>();
        }

        public int WarehouseId { get; set; }
        public ulong PickListId { get; set; }
        public List<ulong> PickingIdList { get; set; }
    }
}
