/*
 * Carries a warehouse id, a pallet id, the serial ids to place on the pallet, a printer id, and
 * conveyor and integration flags. The serial list starts empty.
 */
using System.Collections.Generic;

namespace JsonDataClass.HHT
{
    public class JsonPalletizePosting
    {
        public JsonPalletizePosting()
        {
            SerialList = new List<ulong>();
        }
        public int WarehouseId { get; set; }
        public int PalletId { get; set; }
        public List<ulong> SerialList { get; set; }
        public int PrinterId { get; set; }
        public bool IsConveyor { get; set; }
        public bool IgnoreIntegration { get; set; }
    }
}
