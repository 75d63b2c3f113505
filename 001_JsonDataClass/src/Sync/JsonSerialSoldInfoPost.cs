/*
 * Request body with sync position values (LastSyncDate, LastId, LastBatchTimestamp), a BatchSize,
 * EPC and bin id lists, and an IsFullSync flag. Both dates are nullable, and the constructor
 * starts both lists empty.
 */
using System;
using System.Collections.Generic;

namespace JsonDataClass.Sync
{
    public class JsonSerialSoldInfoPost
    {
        public JsonSerialSoldInfoPost()
        {
            EpcList = new List<string>();
            BinIds = new List<long>();
        }
        public DateTime? LastSyncDate { get; set; }
        public int BatchSize { get; set; }
        public long LastId { get; set; }
        public DateTime? LastBatchTimestamp { get; set; }
        public List<string> EpcList { get; set; }
        public List<long> BinIds { get; set; }
        public bool IsFullSync { get; set; }
    }
}
