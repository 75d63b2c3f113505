/*
 * Request shape naming a warehouse, a bin-suggestion flag and a list of order ids. The id list
 * starts empty.
 */
using System.Collections.Generic;

namespace JsonDataClass.HHT
{
    public class JsonPutawayDetailRequest
    {
        public JsonPutawayDetailRequest()
        {
            OrderIdList = new List<ulong>();
        }
        public int WarehouseId { get; set; }
        public bool IsSuggestPutawayBin { get; set; }
        public List<ulong> OrderIdList { get; set; }
    }
}
