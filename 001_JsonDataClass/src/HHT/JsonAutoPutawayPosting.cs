/*
 * Carries a warehouse id plus bin groups. Each group names a bin by id and code, an existing
 * pallet serial id, and the serial ids grouped under that bin. Both constructors create empty
 * lists, so a new instance holds no groups and no serials rather than nulls.
 */
using System.Collections.Generic;

namespace JsonDataClass.HHT
{
    public class JsonAutoPutawayPosting
    {
        public JsonAutoPutawayPosting()
        {
            BinGroups = new List<BinGroup>();
        }
        public int WarehouseId { get; set; }
        public List<BinGroup> BinGroups { get; set; }
    }

    public class BinGroup
    {
        public BinGroup()
        {
            SerialIds = new List<ulong>();
        }
        public int BinId { get; set; }
        public string BinCode { get; set; }
        public ulong ExistingPalletSerialId { get; set; }
        public List<ulong> SerialIds { get; set; }
    }
}
