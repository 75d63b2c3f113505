/*
 * Reply with order-level pending counts for receiving, putaway, picking, issuance and pairing.
 * Each count starts at zero, the int default.
 */
using System.Net;

namespace JsonDataClass.HHT
{
    public class JsonOrderPendingCountResponse
    {
        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
        public int PendingReceivingCount { get; set; } = 0;
        public int PendingPutawayCount { get; set; } = 0;
        public int PendingPickingCount { get; set; } = 0;
        public int PendingIssuanceCount { get; set; } = 0;
        public int PendingPairingCount { get; set; } = 0;
    }
}
