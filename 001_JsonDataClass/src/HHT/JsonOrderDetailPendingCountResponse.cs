/*
 * Reply giving pending counts for each workflow step. Receiving, picking and issuance are split
 * into normal and transfer kinds, with separate generate, pairing and putaway counts.
 */
using System.Net;

namespace JsonDataClass.HHT
{
    public class JsonOrderDetailPendingCountResponse
    {
        public bool Success { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Each = 0 initializer equals the int default, so every count reads zero when the sender
        /// leaves it unset.
        /// </summary>
        public int PendingGenerateReceivingCount { get; set; } = 0;
        public int PendingPairingReceivingCount { get; set; } = 0;
        public int PendingTransferReceivingCount { get; set; } = 0;
        public int PendingOrderPutawayCount { get; set; } = 0;
        public int PendingNormalPickingCount { get; set; } = 0;
        public int PendingTransferPickingCount { get; set; } = 0;
        public int PendingNormalIssuanceCount { get; set; } = 0;
        public int PendingTransferIssuanceCount { get; set; } = 0;
    }
}
