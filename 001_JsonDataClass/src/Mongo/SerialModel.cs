using System;
using MongoDB.Bson.Serialization.Attributes;

namespace JsonDataClass.Mongo
{
    /// <summary>
    /// An item serial known to the store (a_item_serial), keyed by Epc.
    /// </summary>
    [BsonIgnoreExtraElements]
    public class SerialModel
    {
        public string Epc { get; set; }
        public string ItemMasterCode { get; set; }
        public string ItemUomCode { get; set; }
        public string WarehouseCode { get; set; }
        public string Description { get; set; }
        public bool IsReceived { get; set; }
        public bool IsSold { get; set; }
        public DateTimeOffset? UpdatedDate { get; set; }
    }
}
