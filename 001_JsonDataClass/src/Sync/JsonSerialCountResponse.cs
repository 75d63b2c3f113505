/*
 * Reply carrying lists of item brand ids, warehouse strings and bin ids, plus a nullable
 * StartId-to-EndId range, a success flag and a message. The constructor starts all three lists
 * empty.
 */
using System.Collections.Generic;

namespace JsonDataClass.Sync
{
    public class JsonSerialCountResponse
    {
        public JsonSerialCountResponse()
        {
            ItemBrandIds = new List<int>();
            WarehouseList = new List<string>();
            BinIds = new List<long>();
        }

        public List<int> ItemBrandIds { get; set; }
        public List<string> WarehouseList { get; set; }
        public List<long> BinIds { get; set; }
        public long? StartId { get; set; }
        public long? EndId { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
