/*
 * Response that lists serials in SerialNos, those marked invalid in InvalidSerialNos, and related
 * orders. The constructor creates all three lists empty, so none is null on a new instance.
 */
using System.Collections.Generic;

namespace JsonDataClass.V2
{
    public class JsonSerialResponse
    {
        public JsonSerialResponse()
        {
            SerialNos = new List<JsonSerial>();
            InvalidSerialNos = new List<JsonSerial>();
            Orders = new List<JsonOrder>();
        }
         
        public List<JsonSerial> SerialNos { get; set; }
        public List<JsonOrder> Orders { get; set; }
        public List<JsonSerial> InvalidSerialNos { get; set; } 
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
