/*
 * Serial reply that can carry one order serial, a list of order serials, a list of stock take
 * serials, and a Container of any type.
 */
using System.Collections.Generic;
using System.Net;

namespace JsonDataClass.HHT
{
    public class JsonSerialResponse
    {
        public JsonSerialResponse()
        {
            Serial = new JsonOrderSerial();
            Serials = new List<JsonOrderSerial>();
            STSerials = new List<JsonStockTakeSerial>();
        }

        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
        public bool Active { get; set; }
        public JsonOrderSerial Serial { get; set; }
        public List<JsonOrderSerial> Serials { get; set; }
        public List<JsonStockTakeSerial> STSerials { get; set; }
        /// <summary>
        /// Container is typed object, so its shape depends on what the sender puts there, and the
        /// constructor leaves it null.
        /// </summary>
        public object Container { get; set; }
    }
}
