/*
 * Maps one MongoDB document of middleware settings onto typed members: cloud credentials and
 * tokens, server and local ports, event websocket settings, cloud API routes, sync intervals,
 * batch sizes and feature flags. BsonIgnoreExtraElements lets a stored document carry fields this
 * class lacks without the read failing.
 */
using System;
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace JsonDataClass.Mongo
{
    /// <summary>
    /// The one settings document of the middleware (a_app_settings). The login and the cloud sync
    /// write most of it; the server, store and event settings come from the desktop app.
    /// </summary>
    [BsonIgnoreExtraElements]
    public class AppSettings
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string Token { get; set; }
        public string RefreshToken { get; set; }
        /// <summary>
        /// ValidTill is a non-nullable DateTime, so a document without it reads as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime ValidTill { get; set; }
        public string ServerHost { get; set; }
        public int ServerPort { get; set; }
        public int LocalPort { get; set; }
        public string StoreCode { get; set; }
        public string EventWebSocketURL { get; set; }
        public string EventWebSocketAuthToken { get; set; }
        public bool EnableEventSubscription { get; set; }
        /// <summary>
        /// These routes share their names with the Api members of JsonReaderSettingsResponseV2.
        /// </summary>
        public string GetMiddlewareSettingsApi { get; set; }
        public string GetSerialBySyncDateApi { get; set; }
        public string GetSerialCountApi { get; set; }
        public string UpdateMarkSoldSyncApi { get; set; }
        public string UpdateMiddlewareSettingsApi { get; set; }
        public int SyncInterval { get; set; }
        public int ReaderSyncInterval { get; set; }
        public int BatchSize { get; set; }
        public int MarkSoldBatchSize { get; set; }
        public int BinBatchSize { get; set; }
        public bool EnableSerialSync { get; set; }
        public bool EnableMarkSoldSync { get; set; }
        public bool EnableReaderStatusSync { get; set; }
        public bool EnableBrandSync { get; set; }
        public bool EnableCloudQuery { get; set; }
        public bool AlwaysFullSync { get; set; }
        /// <summary>
        /// LastSync is nullable, so a missing or null value reads as null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? LastSync { get; set; }
        /// <summary>
        /// The initializers run when the object is constructed, so a new object or a document
        /// without these fields gives empty lists rather than null.
        /// </summary>
        public List<int> BrandIds { get; set; } = new List<int>();
        public List<string> WarehouseList { get; set; } = new List<string>();
    }
}
