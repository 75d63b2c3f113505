/*
 * Carries EPC strings with an issued flag, container, stock count, attempt and warehouse numbers,
 * and a document type string. EpcList starts empty.
 */
using System.Collections.Generic;

namespace JsonDataClass.HHT
{
    public class JsonSerialRequest
    {
        public JsonSerialRequest()
        {
            EpcList = new List<string>();
        }
        public List<string> EpcList { get; set; }
        public bool IsIssued { get; set; }
        public long ContainerId { get; set; }
        public int StockCountId { get; set; }
        public int Attempt { get; set; }
        public int WarehouseId { get; set; }
        public string DocType { get; set; }
    }
}
