/*
 * Carries a warehouse id with EPC strings and serial ids. Both lists start empty, and nothing
 * keeps them in step.
 */
using System.Collections.Generic;

namespace JsonDataClass.HHT
{
    public class JsonWarehouseSerial
    {
        public JsonWarehouseSerial()
        {
            EpcList = new List<string>();
            SerialIdList = new List<ulong>();
        }
        public int WarehouseId { get; set; }
        public List<string> EpcList { get; set; }
        public List<ulong> SerialIdList { get; set; }
    }
}
