/*
 * Response holding a list of orders, created empty by the constructor, with a success flag and a
 * message.
 */
using System.Collections.Generic;

namespace JsonDataClass.V2
{
    public class JsonOrderResponse
    {
        public JsonOrderResponse()
        {
            Orders = new List<JsonOrder>();
        }
        public List<JsonOrder> Orders { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }
    }
}
