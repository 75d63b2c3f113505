/*
 * Asks for order details in one warehouse by a list of ulong order ids; the list starts empty.
 */
using System.Collections.Generic;

namespace JsonDataClass.HHT
{
    public class JsonOrderDetailRequest
    {
        public JsonOrderDetailRequest()
        {
            OrderIdList = new List<ulong>();
        }

        public int WarehouseId { get; set; }
        public List<ulong> OrderIdList { get; set; }
    }
}
