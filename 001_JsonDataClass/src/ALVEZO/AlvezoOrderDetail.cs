/*
 * Maps one order line of the external JSON feed. JsonPropertyName fixes each wire name, so
 * renaming a C# property does not change the JSON it reads or writes.
 */
using System.Text.Json.Serialization;

namespace JsonDataClass.ALVEZO
{
    public class AlvezoOrderDetail
    {
        [JsonPropertyName("lineNo")]
        public string? LineNo { get; set; }

        [JsonPropertyName("projectID")]
        public string? ProjectID { get; set; }

        [JsonPropertyName("itemCode")]
        public string? ItemCode { get; set; }

        [JsonPropertyName("itemUOM")]
        public string? ItemUOM { get; set; }

        [JsonPropertyName("qty")]
        public decimal Qty { get; set; }

        /// <summary>
        /// JsonIgnore keeps OrderedQty, IssuedQty and both detail ids out of the JSON in both
        /// directions, so after deserializing they hold zero until code sets them.
        /// </summary>
        [JsonIgnore]
        public decimal OrderedQty { get; set; }

        [JsonIgnore]
        public decimal IssuedQty { get; set; }

        [JsonPropertyName("lotNo")]
        public string? LotNo { get; set; }

        [JsonIgnore]
        public long ReceivingDetailId { get; set; }

        [JsonIgnore]
        public long DeliveryOrderDetailId { get; set; }
    }
}
