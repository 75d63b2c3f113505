/*
 * Stock count order reply: the count id, its type, and the target item masters, containers and
 * bins.
 */
using System.Collections.Generic;
using System.Net;

namespace JsonDataClass.HHT
{
    public class JsonStockCountOrderResponse
    {
        public JsonStockCountOrderResponse()
        {
            TargetItemMasterList = new List<ulong>();
            TargetBinList = new List<JsonBin>();
        }

        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
        public long StockCountId { get; set; }
        public string Type { get; set; }
        public List<ulong> TargetItemMasterList { get; set; }
        /// <summary>
        /// The constructor does not create TargetContainerList, so unlike the other two target
        /// lists it is null unless assigned.
        /// </summary>
        public List<ulong> TargetContainerList { get; set; }
        public List<JsonBin> TargetBinList { get; set; }
    }
}
