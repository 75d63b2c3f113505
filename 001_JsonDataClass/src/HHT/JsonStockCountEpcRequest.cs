/*
 * Sends a list of EPC strings for one stock count id; EpcList starts as an empty list.
 */
using System.Collections.Generic;

namespace JsonDataClass.HHT
{
    public class JsonStockCountEpcRequest
    {
        public JsonStockCountEpcRequest()
        {
            EpcList = new List<string>();
        }

        public long StockCountId { get; set; }
        public List<string> EpcList { get; set; }
    }
}
