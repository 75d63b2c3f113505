using System;
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace JsonDataClass.Mongo
{
    /// <summary>
    /// The latest read of a tag (a_rfid_raw): the reader in PosId and the POS ids of its antenna
    /// in AntennaName.
    /// </summary>
    [BsonIgnoreExtraElements]
    public class RawSerialModel
    {
        public string Epc { get; set; }
        public string PosId { get; set; }
        public DateTime CreatedDate { get; set; }
        public ushort Antenna { get; set; }
        public List<string> AntennaName { get; set; }
    }
}
