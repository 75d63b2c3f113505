/*
 * Progress reply with total and pending quantities, the serials still pending, and a percentage.
 */
using System.Collections.Generic;
using System.Net;

namespace JsonDataClass.HHT
{
    public class JsonStockCountProgressResponse
    {
        public JsonStockCountProgressResponse()
        {
            PendingSerialList = new List<JsonOrderSerial>();
        }

        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
        public int TotalQty { get; set; }
        public int PendingQty { get; set; }
        public List<JsonOrderSerial> PendingSerialList { get; set; }
        /// <summary>
        /// ProgressPercentage is a double set by the sender; this class does not derive it from
        /// TotalQty and PendingQty.
        /// </summary>
        public double ProgressPercentage { get; set; }
    }
}
