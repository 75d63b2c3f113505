using System;
using MongoDB.Bson.Serialization.Attributes;

namespace JsonDataClass.Mongo
{
    /// <summary>
    /// A request or event log line (a_system_log, a_signalr_log, a_cloud_query_log).
    /// </summary>
    [BsonIgnoreExtraElements]
    public class LogModel
    {
        public string Path { get; set; }
        public string User { get; set; }
        public string PosId { get; set; }
        public string Request { get; set; }
        public DateTime CreatedDate { get; set; }
    }

    /// <summary>
    /// An exception caught while serving a request (a_exception_log).
    /// </summary>
    [BsonIgnoreExtraElements]
    public class ExceptionModel
    {
        public string Path { get; set; }
        public string User { get; set; }
        public string Exception { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
