/*
 * SKU reply for an order: the order id and number, SKU lines, container serials, a single SKU
 * Detail and filtered serials.
 */
using System.Collections.Generic;
using System.Net;

namespace JsonDataClass.HHT
{
    public class JsonSkuResponse
    {
        public JsonSkuResponse()
        {
            Details = new List<JsonSKU>();
            FilteredSerialList = new List<JsonFilteredSerial>();
            ContainerDetails = new List<JsonOrderSerial>();
        }

        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
        public int OrderId { get; set; }
        public string OrderNo { get; set; }
        public List<JsonSKU> Details { get; set; }
        public List<JsonOrderSerial> ContainerDetails { get; set; }
        /// <summary>
        /// Detail is the one reference the constructor leaves unset, so unlike the three lists it
        /// is null unless assigned.
        /// </summary>
        public JsonSKU Detail { get; set; }
        public List<JsonFilteredSerial> FilteredSerialList { get; set; }
    }
}
