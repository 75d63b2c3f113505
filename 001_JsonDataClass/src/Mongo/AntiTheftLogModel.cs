using System;
using MongoDB.Bson.Serialization.Attributes;

namespace JsonDataClass.Mongo
{
    /// <summary>
    /// A tag seen at the anti-theft gate, waiting to be pushed to the cloud (a_anti_theft_log).
    /// </summary>
    [BsonIgnoreExtraElements]
    public class AntiTheftLogModel
    {
        public string StoreCode { get; set; }
        public string Epc { get; set; }
        public string ReaderIdentifier { get; set; }
        public bool IsAlarmTriggered { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}
