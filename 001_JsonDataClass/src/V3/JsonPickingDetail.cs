/*
 * Picking detail with the same four quantities as outbound detail, but without the read-only
 * schema marking. It also holds a list of picking serials that the constructor creates empty.
 */
using System.Collections.Generic;

namespace JsonDataClass.V3
{
    public class JsonPickingDetail : JsonBaseOrderDetail
    {
        public JsonPickingDetail()
        {
            OrderSerialList = new List<JsonPickingSerial>();
        }

        public decimal ReservedQty { get; set; }
        public decimal PickedQty { get; set; }
        public decimal IssuedDOQty { get; set; }
        public decimal IssuedQty { get; set; }

        public List<JsonPickingSerial> OrderSerialList { get; set; }
    }
}
