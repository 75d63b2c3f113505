using System;

namespace JsonDataClass.Sync
{
    /// <summary>
    /// The middleware settings held on the cloud. The sync times are in seconds, and the Api
    /// members are the routes the sync calls next.
    /// </summary>
    public class JsonReaderSettingsResponseV2
    {
        public bool Success { get; set; }
        public int CloudSyncTime { get; set; }
        public int ReaderSyncTime { get; set; }
        public int SerialSyncBatch { get; set; }
        public int MarkSoldSyncBatch { get; set; }
        public int BinBatchSize { get; set; }
        public bool EnableSerialSync { get; set; }
        public bool EnableMarkSoldSync { get; set; }
        public bool EnableReaderStatusSync { get; set; }
        public bool EnableBrandSync { get; set; }
        public bool EnableCloudQuery { get; set; }
        public bool EnableFullSync { get; set; }
        public DateTime SyncTime { get; set; }
        public string GetSerialBySyncDateApi { get; set; }
        public string GetSerialCountApi { get; set; }
        public string UpdateMarkSoldSyncApi { get; set; }
        public string UpdateMiddlewareSettingsApi { get; set; }
    }
}
