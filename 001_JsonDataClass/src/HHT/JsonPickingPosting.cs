/*
 * Picking posting body: source and destination warehouses, pick list, picking and container ids,
 * three remarks, and the SKU lines picked.
 */
using System.Collections.Generic;

namespace JsonDataClass.HHT
{
    public class JsonPickingPosting
    {
        public JsonPickingPosting()
        {
            Details = new List<JsonSKU>();
        }

        public int WarehouseId { get; set; }
        public int DestWarehouseId { get; set; }
        public ulong PickListId { get; set; }
        public ulong PickingId { get; set; }
        public ulong PickingContainerId { get; set; }
        public string Remark { get; set; }
        public string Remark2 { get; set; }
        public string Remark3 { get; set; }
        /// <summary>
        /// IsCompletePickingListOnly and IsConfirmed are plain bool flags, false unless the sender
        /// sets them.
        /// </summary>
        public bool IsCompletePickingListOnly { get; set; }
        public bool IsConfirmed { get; set; }
        public List<JsonSKU> Details { get; set; }
    }
}
