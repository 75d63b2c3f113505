using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace JsonDataClass.Mongo
{
    /// <summary>
    /// A reader as stored for the POS lookups (a_rfid_reader): Model holds the reader name,
    /// AntennaName the POS ids it serves and BufferTime the seconds a read stays current.
    /// </summary>
    [BsonIgnoreExtraElements]
    public class ReaderModel
    {
        public string Model { get; set; }
        public string WarehouseCode { get; set; }
        public string IpAddress { get; set; }
        public List<string> AntennaName { get; set; }
        public int BufferTime { get; set; }
    }
}
