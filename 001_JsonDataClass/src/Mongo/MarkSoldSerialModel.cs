using System;
using MongoDB.Bson.Serialization.Attributes;

namespace JsonDataClass.Mongo
{
    /// <summary>
    /// A sale (Qty 1) or return (Qty -1) waiting to be pushed to the cloud (a_sold_serial).
    /// </summary>
    [BsonIgnoreExtraElements]
    public class MarkSoldSerialModel
    {
        public string Epc { get; set; }
        public string ItemMasterCode { get; set; }
        public string Remark { get; set; }
        public string PosId { get; set; }
        public int Qty { get; set; }
        public DateTime? CreatedDate { get; set; }
    }
}
