/*
 * General reply whose optional fields cover a serial, an order, completion and a received date.
 * ReturnOrderIdList starts empty.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace JsonDataClass.HHT
{
    public class JsonResponse
    {
        public JsonResponse()
        {
            ReturnOrderIdList = new List<long>();
        }

        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
        public string Serial { get; set; }
        public ulong SerialId { get; set; }
        public long OrderId { get; set; }
        public string RefNo { get; set; }
        public bool IsCompleted { get; set; }
        /// <summary>
        /// DateTime is a non-nullable struct, so ReceivedDate reads DateTime.MinValue when never
        /// set.
        /// </summary>
        public DateTime ReceivedDate { get; set; }
        public List<long> ReturnOrderIdList { get; set; }
    }
}
