/*
 * Reader setting keys. The first twelve carry DefaultValue attributes that mix bool and int
 * values, so each default must be converted to its own type.
 */
using System.ComponentModel;

namespace JsonDataClass
{
    public enum ReaderParameter
    {
        [DefaultValue(true)]
        EnableMarkSoldSync,
        [DefaultValue(true)]
        EnableSerialSync,
        [DefaultValue(true)]
        EnableReaderStatusSync,
        /// <summary>
        /// The batch defaults differ: 50000 for serials and 1000 for mark-sold.
        /// </summary>
        [DefaultValue(50000)]
        SerialSyncBatch,
        [DefaultValue(1000)]
        MarkSoldSyncBatch,
        [DefaultValue(false)]
        EnableFullSync,
        [DefaultValue(30)]
        CloudSyncTime,
        [DefaultValue(30)]
        ReaderSyncTime,
        [DefaultValue(false)]
        RestartService,
        [DefaultValue(false)]
        ForceSync,
        [DefaultValue(true)]
        EnableBrandSync,
        [DefaultValue(true)]
        EnableCloudQuery,
        /// <summary>
        /// SyncTime and the six members after it carry no DefaultValue.
        /// </summary>
        SyncTime,
        GetSerialBySyncDateApi,
        GetSerialCountApi,
        UpdateMarkSoldSyncApi,
        UpdateMiddlewareSettingsApi,
        BinBatchSize,
        BackTrackDelay
    }
}
